using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns the object to face the main camera every frame.
/// </summary>
public class LookRotation : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		// Skips frames with no main camera. -Vector3.down equals Vector3.up.
		if (Camera.main != null)
			transform.LookAt (Camera.main.transform.position, -Vector3.down);
	}
}
