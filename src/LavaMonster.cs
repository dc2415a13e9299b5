/*
 * Rotates Monster endlessly by negative z steps; each eased tween starts the next from its
 * completion callback, so every step gets a fresh random size and speed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LavaMonster : MonoBehaviour
{
    public RectTransform Monster;

    void Start()
    {
        CreateRotationTween();
    }
    
    void CreateRotationTween()
    {
        float rotationStep = Random.Range(-90, -180);
        
        // The duration scales with the step: a step of -126 with a factor of 1.0 gives 126 / 18 =
        // 7 seconds. FastBeyond360 keeps turns past 360 instead of taking the shortest path.
        Monster.DORotate(
                new Vector3
                (
                    0,
                    0,
                    Monster.localRotation.eulerAngles.z + rotationStep
                ),
                (rotationStep / (Random.Range(0.8f, 1.2f) * -18f)), RotateMode.FastBeyond360
            )
            .SetEase(Ease.InOutQuad)
            .OnComplete(() =>
            {
                CreateRotationTween();
            });
    }
}
