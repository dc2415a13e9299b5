/*
 * Celebration overlay that sweeps its bar images in and then loops a gradient. Show resets the
 * gradient, then scales each image's x to 26 in steps staggered by 0.15 s. When the sequence
 * completes, a looping tween moves the gradient offset from -1 to 1 every 3 s and swaps its two
 * colours on each loop. Hide kills both tweens and slides the overlay 1600 units along x and y. It
 * then restores position, colours and zero x scale, and reports the close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace evil.words.ui
{
	public class CelebrationOverlay : Overlay
	{
		public List<Image> Images;
		public GradientOffsetAdjuster GradientAdjuster;
		
		private static Color BlueColor = new Color32(0, 213, 250, 255);
		private static Color PurpleColor = new Color32(120, 83, 229, 255);

		private Vector3 originPosition;
		private Sequence animSequence;
		private Tween gradientLoop;
		private Color defaultColorOne;
		private Color defaultColorTwo;

		void OnSpawned()
		{
			RenderGroup.alpha = 0;
			originPosition = transform.localPosition;
			ResetOverlay();

			// The colours are captured once so that Show can undo the swaps made by an earlier
			// gradient loop.
			defaultColorOne = GradientAdjuster.ColorOne;
			defaultColorTwo = GradientAdjuster.ColorTwo;
		}
		
		public override void Show()
		{
			RenderGroup.alpha = 0;
			GradientAdjuster.Offset = -1;
			GradientAdjuster.ColorOne = defaultColorOne;
			GradientAdjuster.ColorTwo = defaultColorTwo;
			RenderGroup.alpha = 1;
			gameObject.SetActive(true);
			
			if(animSequence != null)
			{
				animSequence.Kill();
			}
			
			animSequence = DOTween.Sequence();

			for (int i = 0; i < Images.Count; i++)
			{
				Transform myTransform = Images[i].transform;
				myTransform.DOKill();

				// Insert returns the sequence, so OnComplete is set on the sequence itself, with
				// the same callback on every pass. Image i starts at i × 0.15 s: the fourth starts
				// at 0.45 s and ends at 0.75 s.
				animSequence.Insert(i * 0.15f,
				    myTransform.DOScaleX(26f, 0.3f)
				        .SetEase(Ease.Linear)
				    ).OnComplete(() =>
				    {
				        gradientLoop = DOTween.To
				        (
				            () => GradientAdjuster.Offset,
				            x => GradientAdjuster.Offset = x,
				            1,
				            3
				        )
				                .SetLoops(-1)
				                .OnStepComplete(() =>
						        {
						            Color tempColor = GradientAdjuster.ColorOne;
						            GradientAdjuster.ColorOne = GradientAdjuster.ColorTwo;
						            GradientAdjuster.ColorTwo = tempColor;
						        });
				    });
			}
		}
		
		public override void Hide()
		{
			if(animSequence != null)
			{
				animSequence.Kill();
				animSequence = null;
			}

			if(gradientLoop != null)
			{
				gradientLoop.Kill();
				gradientLoop = null;
			}

			Images[2].gameObject.SetActive(false);

			transform.DOLocalMove(originPosition + new Vector3(1600, 1600, 0), 0.5f)
				.SetEase(Ease.Linear)
				.OnComplete(()=>
				{
					transform.localPosition = originPosition;
					ResetOverlay();
					this.gameObject.SetActive(false);
					SendCloseComplete();
				});
		}

		void ResetOverlay()
		{			
			Images[0].color = BlueColor;
			Images[1].color = PurpleColor;
			Images[2].color = BlueColor;
			
			Images.ForEach(i =>
			{
				// Only x is zeroed, so Show's DOScaleX grows each bar from nothing.
				i.transform.localScale = new Vector3(0, i.transform.localScale.y, i.transform.localScale.z);
				i.gameObject.SetActive(true);
			});
		}

		public override void SetTimedColors(bool didWin)
		{
			if(didWin)
			{
				ForceColors(OrangeColor);
			}
			else
			{
				ForceColors(RedColor);
			}
		}

		void ForceColors(Color newColor)
		{
			Images.ForEach(i =>
			{
				i.color = newColor;
			});
			
			// Images needs at least four entries here, while ResetOverlay needs three.
			Images[3].gameObject.SetActive(false);
		}
	}
}
