using UnityEngine;

public class FlagDirection : MonoBehaviour
{
	private void Awake()
	{
		this.flag = base.GetComponent<Cloth>();
		// Captured once, because Update overwrites these fields; rotating the stored originals
		// stops the turns compounding each frame.
		this.baseAcceleration = this.flag.externalAcceleration;
		this.baseRandomAcceleration = this.flag.randomAcceleration;
	}

	private void OnEnable()
	{
		this.flag.enabled = true;
	}

	private void OnDisable()
	{
		this.flag.enabled = false;
	}

	private void Update()
	{
		// Turned by the root object's rotation, not the flag's own.
		this.flag.externalAcceleration = Quaternion.Euler(base.transform.root.eulerAngles) * this.baseAcceleration;
		this.flag.randomAcceleration = Quaternion.Euler(base.transform.root.eulerAngles) * this.baseRandomAcceleration;
	}

	private Vector3 baseAcceleration;

	private Vector3 baseRandomAcceleration;

	private Cloth flag;
}
