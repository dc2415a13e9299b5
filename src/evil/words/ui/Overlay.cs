/*
 * Base overlay. Show fades the CanvasGroup in over 0.2 s. Hide fades it out, then deactivates it,
 * restores the neutral background and raises the static OnCloseComplete event with itself.
 * SetTimedColors tints the background orange for a win or red for a loss.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace evil.words.ui
{
	[RequireComponent(typeof(CanvasGroup))]
	public class Overlay : MonoBehaviour
	{
		protected CanvasGroup RenderGroup;

		private static Color NeutralColor = new Color32(54, 220, 249, 180);
		protected static Color OrangeColor = new Color32(255, 204, 0, 255);
		protected static Color RedColor = new Color32(209, 62, 23, 255);

		public Image BackgroundImage;

		public delegate void OverlayEvent(Overlay overlay);
		public static event OverlayEvent OnCloseComplete;

		/// <summary>
		/// Show and Hide use RenderGroup, so Awake must have run before either is called.
		/// </summary>
		public void Awake()
		{
			RenderGroup = GetComponent<CanvasGroup>();
		}

		public virtual void Show()
		{
			this.gameObject.SetActive(true);
			RenderGroup.alpha = 0;
			RenderGroup.DOFade(1, 0.2f);
		}

		public virtual void Hide()
		{
			RenderGroup.DOFade(0, 0.2f)
				.OnComplete(()=>
				{
					this.gameObject.SetActive(false);
					BackgroundImage.color = NeutralColor;
					SendCloseComplete();
				});
		}

		public virtual void SetTimedColors(bool didWin)
		{
			BackgroundImage.color = didWin ? OrangeColor : RedColor;
		}

		protected void SendCloseComplete()
		{
			if(OnCloseComplete != null)
			{
				OnCloseComplete(this);
			}
		}
	}
}
