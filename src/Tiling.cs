/*
 * On every gizmo draw, copies this object's renderer lightmap index and scale-offset into public
 * fields for inspection.
 */
using UnityEngine;

public class Tiling : MonoBehaviour 
{
	public int LightMapIndexNumber;
	public Vector4 LightMapOffset;

	void OnDrawGizmos ()
	{
		// Needs a Renderer on the same object; otherwise GetComponent returns null and this line
		// throws.
		LightMapIndexNumber = gameObject.GetComponent<Renderer>().lightmapIndex;
		LightMapOffset = gameObject.GetComponent<Renderer>().lightmapScaleOffset;
	}
}
