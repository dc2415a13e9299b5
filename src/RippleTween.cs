/*
 * Loops a ripple on two SVG images, both started in Start: each image fades in, grows to 1.3
 * scale, and fades out.
 */
using UnityEngine;
using DG.Tweening;
using SVGImporter;

public class RippleTween : MonoBehaviour
{
    public SVGImage Ripple1;
    public SVGImage Ripple2;

    // Start is called before the first frame update
    void Start()
    {
        CreateRippleTween(Ripple1);
        CreateRippleTween(Ripple2);
    }

    void CreateRippleTween(SVGImage rippleImg)
    {
        Color transparentWhite = new Color(1, 1, 1, 0);
        RectTransform rippleRect = rippleImg.rectTransform;

        Sequence mySeq = DOTween.Sequence();
        rippleImg.color = transparentWhite;
        // The joined tweens run in parallel. The fade-in ends at 0.2 s, and the delayed fade-out
        // runs from 0.96 s to 1.2 s, ending with the scale. Alpha is cleared at the end of each
        // loop.
        mySeq.Append(rippleImg.DOFade(1, 0.2f)).Join(rippleRect.DOScale(1.3f, 1.2f)).Join(rippleImg.DOFade(0, 0.24f).SetDelay(0.96f))
            .OnStepComplete(() =>
            {
                rippleImg.color = transparentWhite;
            });
        mySeq.SetLoops(-1);
    }
}
