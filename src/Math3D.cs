using UnityEngine;

public static class Math3D
{
	/// <summary>
	/// Catmull-Rom curve through y1 (t 0) and y2 (t 1), shaped by the neighbours y0 and y3.
	/// </summary>
	public static Vector3 CubicInterpolate(Vector3 y0, Vector3 y1, Vector3 y2, Vector3 y3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2f * y1) + (y2 - y0) * t + (2f * y0 - 5f * y1 + 4f * y2 - y3) * t2 + (3f * y1 - y0 - 3f * y2 + y3) * t3);
	}
}
