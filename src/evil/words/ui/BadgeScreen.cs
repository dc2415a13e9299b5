/*
 * Shows a badge dialog for a reward, failure or purchase, set up from a BadgeData passed as user
 * data, and hides itself after two seconds. Failure shows the bummed image, hides all texts and
 * the banner, and tints the overlay as a loss. Reward and purchase show the value in the centre
 * and a localised bottom line, tint the overlay as a win, and can play a sound. Hiding by any path
 * stops the sparkle effect.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using SVGImporter;

namespace evil.words.ui
{
	public struct BadgeData
	{
		public BadgeScreen.ScreenMode ScreenMode;
		public LocaleKeys TopKey;
		public LocaleKeys BottomKey;
		public int BadgeValue;
		public bool PlaySound;

		public BadgeData(BadgeScreen.ScreenMode screenMode, LocaleKeys topKey, LocaleKeys bottomKey, int badgeValue = 0, bool playSound = false)
		{
			ScreenMode = screenMode;
			TopKey = topKey;
			BottomKey = bottomKey;
			BadgeValue = badgeValue;
			PlaySound = playSound;
		}
	}
	
	public class BadgeScreen : Dialog
	{
		public enum ScreenMode
		{
			REWARD,
			FAILURE,
			PURCHASE
		}

		public SVGAsset REWARD_BADGE;
		public SVGAsset FAILURE_BADGE;
		public SVGAsset PURCHASE_BADGE;
		
		public SVGImage BadgeImage;
		public SVGImage BummedSkelly;
		public SVGImage Banner;
		
		public TextMeshProUGUI TopText;
		public TextMeshProUGUI CenterText;
		public TextMeshProUGUI BottomText;

		IEnumerator AutoClose()
		{
			yield return Utils.GetWaitForSeconds(2f);
			EffectsManager.Instance.StopSparkleEffect();
			this.Hide();
		}

		protected override void OnShowing(object userData)
		{
			// With any other user data the previous layout stays, but the dialog still shows and
			// auto-closes.
			if(userData is BadgeData)
			{
				BadgeData data = (BadgeData) userData;

				switch(data.ScreenMode)
				{
					case ScreenMode.FAILURE:
					{
						_overlay.SetTimedColors(false);
						BummedSkelly.gameObject.SetActive(true);
						BadgeImage.vectorGraphics = FAILURE_BADGE;
						TopText.gameObject.SetActive(false);
						CenterText.gameObject.SetActive(false);
						BottomText.gameObject.SetActive(false);
						Banner.gameObject.SetActive(false);
					}
					break;

					default:
					{
						_overlay.SetTimedColors(true);
						BummedSkelly.gameObject.SetActive(false);
						// PURCHASE is the only other mode that reaches this branch, and it gets
						// the purchase badge.
						BadgeImage.vectorGraphics = data.ScreenMode == ScreenMode.REWARD ? REWARD_BADGE : PURCHASE_BADGE;
						TopText.gameObject.SetActive(false);
						BottomText.gameObject.SetActive(true);
						BottomText.text = LocaleManager.GetLocalizedString(data.BottomKey, data.BadgeValue);
						CenterText.gameObject.SetActive(true);
						CenterText.text = data.BadgeValue.ToString();
						Banner.gameObject.SetActive(true);

						if (data.PlaySound)
						    SoundManager.Instance.PlaySound(SFXType.HINT_BADGE);
					}
					break;
				}
			}
			
			this.gameObject.SetActive(true);
			
			StartCoroutine(AutoClose());
		}

		protected override void OnHiding()
		{
			EffectsManager.Instance.StopSparkleEffect();	
		}
	}
}
