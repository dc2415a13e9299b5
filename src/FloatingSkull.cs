/*
 * Makes a UI element bob forever: each cycle drops it a random distance below its starting Y,
 * eases it back up, then schedules a fresh cycle with a new distance.
 */
using DG.Tweening;
using UnityEngine;

public class FloatingSkull : MonoBehaviour
{
    public RectTransform Skull;

    private float skullOriginalY;

    private void Start()
    {
        skullOriginalY = Skull.anchoredPosition.y;
        CreateFloatSequence();
    }

    private void CreateFloatSequence()
    {
        var seq = DOTween.Sequence();

        var distance = Random.Range(0.01f, 0.15f);
        // Speed stays fixed at 0.08 units per second, so a 0.04 drop lasts 0.5 s each way.
        var duration = distance / 0.08f;
        seq.Append(Skull.DOAnchorPosY(skullOriginalY - distance, duration, false).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            Skull.DOAnchorPosY(skullOriginalY, duration, false).SetEase(Ease.InOutQuad);
        }));
        // The upward tween runs outside the sequence, so this wait keeps the next cycle from
        // starting mid-rise.
        seq.AppendInterval(duration);
        seq.OnComplete(() =>
        {
            CreateFloatSequence();
        });
    }
}
