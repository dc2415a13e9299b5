/*
 * Runs an endless blink loop. Blink squashes the eyes' Y scale after a 1–3 second delay, four
 * times in five to 0 and otherwise to 0.3–0.5, then OpenEyes restores scale 1 and calls Blink
 * again.
 */
using UnityEngine;
using DG.Tweening;

public class Owl : MonoBehaviour
{
	public RectTransform eyes;

	void Start()
	{
		Blink();
	}

	private void Blink()
	{
		eyes.DOScaleY(UnityEngine.Random.value < 0.8f ? 0 : UnityEngine.Random.Range(0.3f, 0.5f), UnityEngine.Random.Range(0.2f, 0.5f)).SetDelay(UnityEngine.Random.Range(1, 4)).OnComplete(delegate
			{
				OpenEyes();
			});
	}

	private void OpenEyes()
	{
		// After a full close, half the time the eyes reopen with no delay.
		var dontWait = eyes.localScale.y == 0 && UnityEngine.Random.value < 0.5f;
		eyes.DOScaleY(1, UnityEngine.Random.Range(0.2f, 0.4f)).SetDelay(dontWait? 0 : UnityEngine.Random.Range(0, 4)).OnComplete(delegate
		{
			Blink();
		});
    }
}
