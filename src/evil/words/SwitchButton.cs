/*
 * Pressable button that scales up on pointer down and back to normal on release. On request it
 * plays a bonk animation: a shake plus colour flashes on its background and arrow.
 */
namespace evil.words
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using DG.Tweening;

	public class SwitchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public SVGImporter.SVGImage BackgroundImage;
		public SVGImporter.SVGImage ArrowImage;

		private static Color32 NeutralColor = new Color32(51, 52, 61, 255);
		private static Color32 HighlightColor = new Color32(110, 238, 0, 255);
	
		public void OnPointerDown(PointerEventData eventData)
		{
            transform.DOScale(1.1f, 0.5f).SetEase(Ease.OutElastic);

		}

		public void OnPointerUp(PointerEventData eventData)
		{
		    transform.DOScale(1, 0.5f).SetEase(Ease.OutElastic);
		}

		public void PlayBonkAnim()
		{
			transform.DOShakePosition(0.4f, 5, 10, 90);

			// Killing running colour tweens first means repeated bonks start from the fixed
			// colours set below, not from a colour left mid-flash.
			BackgroundImage.DOKill();
			ArrowImage.DOKill();

			BackgroundImage.color = NeutralColor;
			// Four yoyo loops of 0.1 seconds take 0.4 seconds, matching the shake, and an even
			// loop count ends on the starting colour.
			BackgroundImage
			    .DOColor(HighlightColor, 0.1f)
			    .SetLoops(4, LoopType.Yoyo);

			ArrowImage.color = Color.white;
			ArrowImage
				.DOColor(NeutralColor, 0.1f)
			    .SetLoops(4, LoopType.Yoyo);
		}
	}
}
