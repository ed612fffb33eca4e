/*
 * Turns a cloth's wind with the root object: the Cloth's accelerations are cached in Awake and
 * rotated by the root's orientation each frame.
 */
using UnityEngine;

public class FlagDirection : MonoBehaviour
{
	private void Awake()
	{
		flag = GetComponent<Cloth>();
		baseAcceleration = flag.externalAcceleration;
		baseRandomAcceleration = flag.randomAcceleration;
	}

	private void OnEnable()
	{
		flag.enabled = true;
	}

	private void OnDisable()
	{
		flag.enabled = false;
	}

	private void Update()
	{
		// Rotating the cached base rather than the current value keeps rotations from compounding
		// across frames.
		flag.externalAcceleration = Quaternion.Euler(transform.root.eulerAngles) * baseAcceleration;
		flag.randomAcceleration = Quaternion.Euler(transform.root.eulerAngles) * baseRandomAcceleration;
	}

	private Vector3 baseAcceleration;

	private Vector3 baseRandomAcceleration;

	private Cloth flag;
}
