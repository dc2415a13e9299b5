/*
 * Fades the attached Graphic's alpha toward a random value between MinAlpha and MaxAlpha at a
 * constant rate of Speed alpha per second. Each time a fade completes it picks a new target, so
 * the loop started in Awake keeps going.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Graphic))]
public class AlphaLoop : MonoBehaviour {

    public float MinAlpha;
    public float MaxAlpha = 1f;
    public float Speed = 1f;
    Graphic graphic;

    void Awake () {
        graphic = GetComponent<Graphic>();
        AlphaTween();
    }

    void AlphaTween () {
        var newAlpha = Random.Range(MinAlpha, MaxAlpha);
        graphic.DOFade( newAlpha, Speed ).SetSpeedBased().SetEase( Ease.Linear ).OnComplete(() => {
            AlphaTween();
        });
    }
}
