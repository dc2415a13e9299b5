using UnityEngine;
using DG.Tweening;

public class PingPongRotate : MonoBehaviour
{
	private Transform myTransform;
	public int RepeatCount = 1;
	public Vector3 TargetAngles = new Vector3(0,0,10);
	public float Speed = 180f;

	private void Awake ()
	{
		myTransform = transform;
	}

	public void StartRotation()
	{
		// Stops earlier tweens so repeated calls don't stack.
		DOTween.Kill (myTransform, false);
		// Degrees over Speed: 10 at 180 gives about 0.056 seconds for each of the RepeatCount loops.
		float durationValue = Quaternion.Angle (myTransform.localRotation, Quaternion.Euler (TargetAngles)) / Speed;
		myTransform.DOLocalRotate (TargetAngles, durationValue, RotateMode.Fast).SetEase (Ease.InOutQuad).SetLoops (RepeatCount, LoopType.Yoyo);
	}
}
