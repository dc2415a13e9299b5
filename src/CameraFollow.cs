/*
 * Snaps the touch camera onto the player whenever the player moves or teleports, unless the user
 * is dragging the view. It subscribes to the static player events in Awake and removes the
 * handlers in OnDestroy, and the camera keeps its own depth.
 */
using UnityEngine;
using evil.words.overworld;
using evil.words;
using evil.analytics;
using BitBenderGames;
using evil.words.models;
using evil.words.ui;

public class CameraFollow : MonoBehaviour
{
	public Vector2 maxXAndY;
	public Vector2 minXAndY;
	
	// allow touch-and-drag
	public MobileTouchCamera touchCamera;
	
	public float xMargin = 1f;
	public float yMargin = 1f;
	public float xSmooth = 8f;
	public float ySmooth = 8f;
	

	private void Awake()
	{
		LevelNodePlayer.OnPlayerTeleport += OnPlayerPositionUpdated;
		LevelNodePlayer.OnPlayerMove += OnPlayerPositionUpdated;
	}
	
	private void OnPlayerPositionUpdated(LevelNodePlayer nodePlayer)
	{
		// A drag in progress wins over the player, so the view is not pulled away under the user's
		// finger.
		if (this.touchCamera.IsDragging == true)
		{
			return;
		}
		this.MoveCameraToPos(nodePlayer.transform.position);
	}
	
	private void MoveCameraToPos(Vector3 newPos)
	{
		Camera camera = this.touchCamera.Cam;
		
		// Set the targetPosition equal to the player's position.
		Vector3 targetPosition = newPos;
		
		// Set the position of the camera's z coordinate equal to itself.
		targetPosition.z = camera.transform.position.z;
		
		camera.transform.position = targetPosition;
	}

	private void OnDestroy()
	{
		LevelNodePlayer.OnPlayerTeleport -= OnPlayerPositionUpdated;
		LevelNodePlayer.OnPlayerMove -= OnPlayerPositionUpdated;
	}
}
