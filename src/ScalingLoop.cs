/*
 * Keeps a transform drifting between scales forever. Each step picks a random point between
 * MinScale and MaxScale, tweens there linearly, and then picks again. Because the tween is
 * speed-based, Speed is a rate and the duration grows with the distance.
 */
using UnityEngine;
using DG.Tweening;

public class ScalingLoop : MonoBehaviour {
    private Transform transf;

    public Vector3 MinScale = Vector3.zero;
    public Vector3 MaxScale = Vector3.one;
    public float Speed = 1f;

    void Awake() {
        transf = GetComponent<Transform>();
        ScaleTween();
    }

    void ScaleTween() {
        var targetScale = Vector3.Lerp(MinScale, MaxScale, UnityEngine.Random.value);
        transf.DOScale(targetScale, Speed).SetSpeedBased().SetEase(Ease.Linear).OnComplete(delegate
            {
                ScaleTween();
            });
    }
}
