/*
 * Stores camera tuning values in public Inspector fields and runs no logic itself.
 */
using UnityEngine;

public class CrowsNest : MonoBehaviour
{
	public float HeightValue;

	public float CameraZoomSensitivity = 0.5f;

	public float FOV = 15f;

	public Vector2 YawValue = new Vector2(-20f, 20f);

	public float ZoomValue = 5f;
}
