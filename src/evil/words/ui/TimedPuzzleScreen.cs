/*
 * Cover transitions for the timed puzzle. PlayIntro sweeps a background cover away, brings the
 * content in and tints the background. PlayOutro sweeps a foreground cover across, hides the
 * content behind it, then sweeps the cover off. While open, holding a pointer down fast-forwards
 * by raising Time.timeScale.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using PathologicalGames;

namespace evil.words.ui
{
[RequireComponent(typeof(CanvasGroup))]
public class TimedPuzzleScreen : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public RectTransform BackgroundTransform;
	public Image BackgroundImage;
	public RectTransform ContentContainer;
	public RectTransform ForegroundTransform;
	public CanvasGroup RenderGroup;

	private bool isOpen;
	private static Color BackgroundColor = new Color32(255, 150, 150, 255);
	
	private static Vector2 CoverOriginalPosition =  new Vector2(0.5f, 0f);

	public void PlayIntro()
	{
		PlayIntro(null);
	}

	public void PlayIntro(Action callback)
	{
		isOpen = true;
		RenderGroup.alpha = 0;
		// Resetting both pivots lets PlayOutro, which leaves the foreground pivot at 2, run again
		// after the next intro.
		BackgroundTransform.pivot = CoverOriginalPosition;
		ForegroundTransform.pivot = CoverOriginalPosition;
		BackgroundImage.color = Color.white;
		BackgroundTransform.gameObject.SetActive(true);
		ContentContainer.gameObject.SetActive(true);
		RenderGroup.alpha = 1.0f;

		Sequence sequence = DOTween.Sequence();
		sequence.Append(	BackgroundTransform.DOPivotY(1, 0.6f).SetEase(Ease.Linear));
		// From() starts the content 1.5 screen heights below its set position. It moves in from
		// 0.6s, as the cover finishes, so the intro lasts 2.2s.
		sequence.Insert(0.6f,  ContentContainer.DOAnchorPosY(- Screen.height * 1.5f, 1.6f).From().SetEase(Ease.OutQuad));
		sequence.Insert(0.6f,  BackgroundImage.DOColor(BackgroundColor, 1.6f).SetEase(Ease.OutQuad));

		sequence.OnComplete(()=>
		{
			if(callback != null) callback();
		});
	}

	public void PlayOutro(Action callback)
	{
		isOpen = false;
		// Ends any fast-forward so the outro runs at normal speed even if a pointer is still down.
		Time.timeScale = 1;
		ForegroundTransform.gameObject.SetActive(true);

		ForegroundTransform.DOPivotY(1, 0.6f)
                           .SetEase(Ease.Linear)
		                   .OnComplete(()=>
		                   {
									BackgroundTransform.gameObject.SetActive(false);
									ContentContainer.gameObject.SetActive(false);
									
		                            ForegroundTransform.DOPivotY(2, 0.6f)
		                                               .SetEase(Ease.Linear)
		                                               .OnComplete(()=>
		                                               {
			                                               if(callback != null) callback();
									                       ForegroundTransform.gameObject.SetActive(false);
		                                               });
		                   });
	
	}

	public void OnPointerDown(PointerEventData pointerEvent)
	{
		if(isOpen)
		{
			// DOTween runs tweens on scaled time by default, so holding speeds them up thirtyfold.
			// isOpen is cleared at the start of PlayOutro, so presses after that do nothing.
			Time.timeScale = 30;
		}
	}

	public void OnPointerUp(PointerEventData pointerEvent)
	{
		if(isOpen)
		{
			Time.timeScale = 1;
		}
	}
}

}
