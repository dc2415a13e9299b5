/*
 * Button that opens the HINT_MINT dialog. It shows itself at round start, hides on a win, and
 * swaps its background colour for timed levels. It subscribes in Start, so the first round-start
 * event it can react to is one raised after it has started.
 */
namespace evil.words
{
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using TMPro;

	public class SkellyButton : MonoBehaviour
	{
        public SVGImporter.SVGImage BackgroundImage;

		private static Color32 NeutralColor = new Color32(114, 0, 255, 255);
		private static Color32 TimerColor = new Color32(255, 145, 0, 255);

		public void Start()
		{
			GameManager.OnRoundStart += OnRoundStart;
			GameManager.OnWin += OnWinRound;
			TimedLevelManager.OnTimedLevelInit += OnTimedLevelInit;
			TimedLevelManager.OnTimedLevelComplete += OnTimedLevelComplete;
		}

		public void OnDestroy()
		{
			GameManager.OnRoundStart -= OnRoundStart;
			GameManager.OnWin -= OnWinRound;
			TimedLevelManager.OnTimedLevelInit -= OnTimedLevelInit;
			TimedLevelManager.OnTimedLevelComplete -= OnTimedLevelComplete;
		}

		private void OnTimedLevelInit()
		{
			BackgroundImage.color = TimerColor;
		}

		private void OnTimedLevelComplete()
		{
			BackgroundImage.color = NeutralColor;
		}

         public void OnClick()
        {
            evil.words.ui.DialogManager.Instance.ShowDialog(evil.words.ui.DialogId.HINT_MINT, evil.words.ui.OverlayId.DEFAULT, null);
        }

		private void OnRoundStart(object value)
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Hiding keeps the subscriptions, so the next round start reactivates it.
		/// </summary>
		private void OnWinRound(object value)
		{
			gameObject.SetActive(false);
		}
	}
}
