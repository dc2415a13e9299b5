/*
 * Plays a one-off DOTween shake on this transform. Rotation, position and scale are shaken only
 * where their strength vector is nonzero, and all share Duration and ShakeCount.
 */
using UnityEngine;
using DG.Tweening;

public class Shake : MonoBehaviour {
	public float Duration = 1;
	public int ShakeCount = 10;
	public Vector3 RotationStrength = new Vector3(0, 0, 10f);
	public Vector3 PositionStrength = Vector3.zero;
	public Vector3 ScaleStrength = Vector3.zero;

	/// <summary>
	/// Trigger a 1-time shake of an object.
	/// </summary>
	public void ShakeOnce()
	{
		// Killing running tweens first stops a shake from an earlier call from stacking with the
		// new one.
		transform.DOKill();

		if(RotationStrength != Vector3.zero)
		{
			transform.DOShakeRotation(Duration, RotationStrength, ShakeCount);
		}
		if(PositionStrength != Vector3.zero)
		{
			transform.DOShakePosition(Duration, PositionStrength, ShakeCount);
		}
		if(ScaleStrength != Vector3.zero)
		{
			transform.DOShakeScale(Duration, ScaleStrength, ShakeCount);
		}
	}
}
