/*
 * An extension that puts a transform at its parent's origin with no rotation and unit scale.
 */
using UnityEngine;

namespace WelbeVel.Utility
{
	public static class TransformExtensions
	{
		public static void ResetLocalTransform(this Transform transform)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
	}
}
