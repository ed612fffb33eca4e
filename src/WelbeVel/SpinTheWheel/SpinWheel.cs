using UnityEngine;

namespace WelbeVel.SpinTheWheel
{
	/// <summary>
	/// A wheel of prizes; each prize has an effect object that lights it when won.
	/// </summary>
	public abstract class SpinWheel : MonoBehaviour
	{
		public AnimationCurve SpinCurve;
		public GameObject[] ItemEffects;

		public abstract int SpinCount { get; }

		public void ResetAllItemEffects()
		{
			foreach (GameObject effect in ItemEffects)
			{
				if (effect != null)
					effect.SetActive(false);
			}
		}
	}
}
