/*
 * Shifts a set of transforms in proportion to how far a camera has moved since Awake. Awake
 * records the camera's start position and each object's local position. Update runs only when the
 * camera has moved since the last frame, and puts each object at its recorded position plus
 * BaseOffset plus the camera displacement scaled per axis by OffsetFactor.
 */
using UnityEngine;
using System.Collections.Generic;

public class Parallax : MonoBehaviour {
	public Transform[] Objects;
	public Camera Camera;
	[Tooltip("Adjust this value to tweak the initial position")]
	public Vector3 BaseOffset = Vector3.zero;
	[Tooltip("Offset factor applied on camera movement. Higher values will result in more extreme movement. Positive or negative values determine the directions")]
	public Vector3 OffsetFactor = Vector3.zero;

	private Transform cameraTransf;
	private Vector3 startCameraPosition;
	private Vector3 lastCameraPosition;

	private Dictionary<Transform, Vector3> objectsInitialPosition = new Dictionary<Transform, Vector3>();

	void Awake()
	{
		// Without a camera, Awake returns before recording anything, so cameraTransf stays null
		// and Update does nothing.
		if(Camera != null)
		{
			cameraTransf = Camera.transform;
			startCameraPosition = lastCameraPosition = cameraTransf.position;
		}
		else
		{
			return;
		}
		// Forcing a canvas update first means layout-driven positions are current when they are
		// recorded.
		Canvas.ForceUpdateCanvases();

		foreach(var obj in Objects)
		{
			// Add throws if Objects lists the same transform twice.
			objectsInitialPosition.Add(obj, obj.localPosition);
		}
	}

	void Update()
	{
		if(cameraTransf == null || lastCameraPosition == cameraTransf.position) return;
		lastCameraPosition = cameraTransf.position;

		var displacement = cameraTransf.position - startCameraPosition;
		foreach(var obj in Objects)
		{
			// Example: camera moved by (2,0,0) with OffsetFactor (-0.5,0,0) moves the object 1
			// unit left of its recorded position plus BaseOffset.
			obj.localPosition = objectsInitialPosition[obj] + BaseOffset + Vector3.Scale(displacement, OffsetFactor);
		}
	}

}
