using UnityEngine;
using System;


namespace WelbeVel.Tools
{
	[Serializable]
	public class MinMaxInt
	{
		public int Min, Max;

		public float Lerp(float a)
		{
			return Mathf.Lerp(Min, Max, a);
		}

		/// <summary>
		/// Lerp from Max to Min.
		/// </summary>
		public float LerpInvert(float a)
		{
			return Mathf.Lerp(Max, Min, a);
		}

		/// <summary>
		/// Uses Mathf.LerpAngle from Max to Min.
		/// </summary>
		public float LerpAngle(float a)
		{
			return Mathf.LerpAngle(Max, Min, a);
		}
	}
}
