/*
 * Shows the 1-based level number and fills a circle by progress through the level pack.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using TMPro;

namespace evil.words.ui
{
	public class LevelCounter : MonoBehaviour
	{
		public TextMeshProUGUI LevelText;
		public UICircle LevelCircle;
		
		public LevelCounter()
		{
		}

		public void UpdateLevelNumber(int levelIndex)
		{
			float levelNumber = levelIndex + 1;
			LevelText.text = levelNumber.ToString();

			// Float maths avoids integer division. For index 12, start 10 and pack size 5: (13 −
			// 10) / 5 × 100 = 60.
			float fillPercent = ((levelNumber - GameManager.StartLevelPuzzleIndex) / GameManager.LevelPackSize) * 100;

			LevelCircle.fillPercent = (int) fillPercent;
			LevelCircle.SetVerticesDirty();
		}
	}
}
