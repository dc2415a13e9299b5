/*
 * Grows a transform from StartScale to EndScale with separate eased scale tweens per axis and
 * starts an endless sway about its starting Z rotation. Nothing happens until StartAnimation is
 * called.
 */
using UnityEngine;
using DG.Tweening;

public class PlantGrow : MonoBehaviour
{
	private Transform myTransform;

	public Vector3 ScaleSpeed = Vector3.one;
	public Vector3 StartScale = Vector3.zero;
	public Vector3 EndScale = Vector3.one;
	public float RotationSpeed = 5f;

	private int rotationDirection = -1;

	private float initialRotation = float.NaN;

	public void StartAnimation()
	{
		// Speeds are made positive because durations are computed as scale distance over speed.
		// Example: 0 to 1 at speed 0.5 takes 2 seconds. An axis with speed 0 gets no tween and
		// stays at StartScale.
		ScaleSpeed = new Vector3(Mathf.Abs(ScaleSpeed.x), Mathf.Abs(ScaleSpeed.y), Mathf.Abs(ScaleSpeed.z));

		rotationDirection = UnityEngine.Random.value < 0.5f ? -1 : 1;

		myTransform = transform;

		initialRotation = myTransform.localEulerAngles.z;

		myTransform.localScale = StartScale;
		if(ScaleSpeed.x != 0) myTransform.DOScaleX(EndScale.x, (EndScale.x-StartScale.x)/ScaleSpeed.x).SetEase(Ease.OutQuad);
		if(ScaleSpeed.y != 0) myTransform.DOScaleY(EndScale.y, (EndScale.y-StartScale.y)/ScaleSpeed.y).SetEase(Ease.OutQuad);
		if(ScaleSpeed.z != 0) myTransform.DOScaleZ(EndScale.z, (EndScale.z-StartScale.z)/ScaleSpeed.z).SetEase(Ease.OutQuad);

		// The sway starts only if at least one scale tween is running on this transform.
		if(DOTween.IsTweening(myTransform))
		{
			TweenRotate();
		}
	}

    /// <summary>
    /// Swings to alternate sides of initialRotation by a random 5–9 degrees, then calls itself on
    /// completion so the sway never stops. Example: 5 degrees at RotationSpeed 5 takes 1 second.
    /// </summary>
    void TweenRotate()
    {
        var targetEulerAngles = myTransform.localRotation.eulerAngles;
        var randomRotation = UnityEngine.Random.Range(5,10);
        targetEulerAngles.z = initialRotation + rotationDirection * randomRotation;
        rotationDirection = -rotationDirection;
        myTransform.DOLocalRotate(targetEulerAngles, randomRotation/RotationSpeed, RotateMode.Fast).SetEase(Ease.InOutQuad).OnComplete(delegate
			{
				TweenRotate();
			});
	}
}
