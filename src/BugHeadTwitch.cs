/*
 * Twitches the transform's local Z rotation to random angles kept within -20..20 degrees, each
 * move after a random 0.1–2 s delay. Every completion chains the next tween while the object is
 * enabled. OnDisable kills the transform's tweens without completing them, so the chain stops.
 */
using UnityEngine;
using DG.Tweening;

public class BugHeadTwitch : MonoBehaviour {

    Transform myTransform;
    Vector3 initialRotation;

    void Awake () {
        myTransform = transform;
        initialRotation = myTransform.localRotation.eulerAngles;
    }

    void OnEnable () {
        TweenRotate();
    }

    void TweenRotate () {
        float duration;
        float randomRotation = Random.Range(-40, 40);
        Vector3 eulerAngles = myTransform.localRotation.eulerAngles;
        // Euler angles come back as 0..360, so a read of 350 is taken as -10 before the clamp.
        if (eulerAngles.z > 180) eulerAngles.z -= 360;
        float newRotationZ = Mathf.Clamp(eulerAngles.z + randomRotation, -20, 20);
        // The duration is the angle change at 200 degrees per second, capped at 0.1 s. A 10 degree
        // move takes 0.05 s, while a 30 degree move hits the cap.
        duration = Mathf.Abs((newRotationZ - eulerAngles.z)/200f);
        if (duration > 0.1f) {
            duration = 0.1f;
        }
        eulerAngles.z = newRotationZ;
        myTransform.DOLocalRotate( eulerAngles, duration ).SetDelay( Random.Range(0.1f, 2f) ).SetEase( Ease.OutQuad ).OnComplete(() => {
            TweenRotate();
        });
    }

    void OnDisable () {
        DOTween.Kill( myTransform, false );
    }
}
