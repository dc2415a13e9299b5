/*
 * Shows its localised label on Start, and OpenHintMint opens the hint mint dialog with the default
 * overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using evil;

namespace evil.words.ui
{
	public class HintMintButton : MonoBehaviour
	{
		public TextMeshProUGUI Text;

		public HintMintButton()
		{
		}
		
		public void OpenHintMint()
		{
		    DialogManager.Instance.ShowDialog(DialogId.HINT_MINT, OverlayId.DEFAULT, null);
		}
		
		void Start()
		{
		    Text.text = LocaleManager.GetLocalizedString(LocaleKeys.HINT_MINT);
		}
	}
}
