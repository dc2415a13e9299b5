/*
 * Animates a set of SVG images between a dim and a bright state, fading their alpha and scaling
 * their RectTransforms with DOTween. Start draws one random set of durations, alphas, scales and
 * an interval, and gives the same values to every image so they pulse together. Each image's dim
 * fade completes into a bright fade and scale-up. Only the first image's bright fade calls Start
 * again, so the cycle repeats with fresh random values.
 */
using UnityEngine;
using DG.Tweening;
using SVGImporter;
using System;

[RequireComponent(typeof(SVGImage))]
public class LightFlicker : MonoBehaviour
{
	public SVGImage[] images;
	[Range(0, 1)]
	public float brightAlphaMin = 0.5f;
	[Range(0, 1)]
	public float brightAlphaMax = 0.6f;
	[Range(0, 1)]
	public float brightScaleMin = 0.9f;
	[Range(0, 1)]
	public float brightScaleMax = 1f;
	[Range(0, 1)]
	public float dimAlphaMin = 0.1f;
	[Range(0, 1)]
	public float dimAlphaMax = 0.2f;
	[Range(0, 1)]
	public float dimScaleMin = 0.75f;
	[Range(0, 1)]
	public float dimScaleMax = 0.9f;
	public float changeDurationMin = 0.2f;
	public float changeDurationMax = 0.5f;
	public float flickerIntervalMin = 0.5f;
	public float flickerIntervalMax = 0.5f;


	private void Start()
	{
		var brightDuration = UnityEngine.Random.Range(changeDurationMin, changeDurationMax);
		var dimDuration = UnityEngine.Random.Range(changeDurationMin, changeDurationMax);
		var brightAlpha = UnityEngine.Random.Range(brightAlphaMin, brightAlphaMax);
		var dimAlpha = UnityEngine.Random.Range(dimAlphaMin, dimAlphaMax);
		var brightScale = UnityEngine.Random.Range(brightScaleMin, brightScaleMax);
		var dimScale = UnityEngine.Random.Range(dimScaleMin, dimScaleMax);
		var flickerInterval = UnityEngine.Random.Range(flickerIntervalMin, flickerIntervalMax);
		// Only the first image gets createTween true, so one completion restarts the cycle per
		// round; if every image restarted it, each round would launch one extra cycle per image.
		var createTween = true;
		foreach(var image in images)
		{
			Flicker(image, brightDuration, dimDuration, brightAlpha, dimAlpha, brightScale, dimScale, flickerInterval, createTween);
			createTween = false;
		}
	}

	private void Flicker(SVGImage image, float brightDuration, float dimDuration, float brightAlpha, float dimAlpha, float brightScale, float dimScale, float delay=0, bool createTween=false)
	{
		var tween = image.DOFade(dimAlpha, dimDuration).SetDelay(delay);
		tween.OnComplete(delegate
			{
				image.DOFade(brightAlpha, brightDuration).OnComplete(delegate
					{
						if(createTween)
						{
							Start();
						}
					});
				image.rectTransform.DOScale(brightScale, brightDuration);
			});
		// This scale tween has no delay, so it starts at once while the dim fade waits out the
		// interval.
		image.rectTransform.DOScale(dimScale, dimDuration);
	}
}
