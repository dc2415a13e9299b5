/*
 * Drifts an object back and forth around where it started, using anchoredPosition for a
 * RectTransform and localPosition otherwise. Start records that point, waits one frame, then
 * begins a chain of speed-based tweens. Each tween aims alternately at start+MaxOffset and
 * start+MinOffset but stops a random 30–100% of the way from the current position. Its completion
 * starts the next tween.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class FloatingMovement : MonoBehaviour {

    public Vector3 MinOffset = Vector3.zero;
	public Vector3 MaxOffset = Vector3.one;
    public float Speed = 1f;

    Vector3 initialPosition;
    Transform transf;
    RectTransform rectTransf;

	int nextDirection = 1;

    IEnumerator Start () {
        rectTransf = GetComponent<RectTransform>();
        if (rectTransf != null) {
            initialPosition = rectTransf.anchoredPosition;
        } else {
            transf = GetComponent<Transform>();
            initialPosition = transf.localPosition;
        }
        yield return null;
        PositionTween();
    }

    void PositionTween () {
        if (transf != null) {
            var newPosition = Vector3.Lerp( transf.localPosition, initialPosition + ( nextDirection > 0 ? MaxOffset : MinOffset ), Random.Range(0.3f, 1f) );
        	transf.DOLocalMove( newPosition, Speed ).SetSpeedBased().SetEase( Ease.InOutQuad ).OnComplete(() => {
                PositionTween();
            });
        } else if (rectTransf != null) {
            var newPosition = Vector3.Lerp( rectTransf.anchoredPosition, initialPosition + ( nextDirection > 0 ? MaxOffset : MinOffset ), Random.Range(0.3f, 1f) );
        	rectTransf.DOAnchorPos( newPosition, Speed ).SetSpeedBased().SetEase( Ease.InOutQuad ).OnComplete(() => {
                PositionTween();
            });
        }

		// The direction flips right after the tween is started, so the call made from its
		// completion heads the other way.
		nextDirection = nextDirection > 0 ? -1 : 1;
    }
}
