/*
 * Fades every listed graphic to StartColor and then to EndColor, then deactivates its own
 * GameObject. OnEnable starts the first tweens, and their completion callbacks start the second
 * ones. All tweens are kept in one list so that OnDisable can kill them. Deactivating at the end
 * also runs OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace WelbeVel.Effects
{
	public class FadeInFadeOutImage : MonoBehaviour
	{
		public Graphic[] Graphics;
		public Color StartColor = Color.white;
		public Ease StartEase;
		public float StartFadeDuration = 1f;
		public float StartFade = 0f;
		public float StartFadeDelay = 0f;

		public Color EndColor = Color.white;
		public Ease EndEase;
		public float EndFadeDuration = 1f;
		public float EndFade = 1f;
		public float EndFadeDelay = 5f;

		protected List<Tween> tweens = new List<Tween>();

		protected virtual void OnEnable ()
		{
			// Re-enabling clears the list, so the sequence starts again from the first fade.
			tweens.Clear ();
			for (int i = 0; i < Graphics.Length; i++) {
				var startFade = Graphics [i].DOColor (StartColor, StartFadeDuration);
				startFade.SetEase (StartEase);
				startFade.SetDelay (StartFadeDelay);
				startFade.OnComplete (OnStartFadeComplete);
				tweens.Add (startFade);
			}
		}
		protected virtual void OnStartFadeComplete ()
		{
			for (int i = 0; i < Graphics.Length; i++) {
				var endFade = Graphics [i].DOColor (EndColor, EndFadeDuration);
				endFade.SetEase (EndEase);
				endFade.SetDelay (EndFadeDelay);
				// Deactivating the object ends the cycle and triggers OnDisable, which kills the
				// tweens still in the list.
				endFade.OnComplete(() => gameObject.SetActive(false));
				tweens.Add (endFade);
			}
		}

		protected virtual void OnDisable()
		{
			foreach (var tween in tweens) {
				if (tween != null)
					tween.Kill ();
			}
		}
	}
}
