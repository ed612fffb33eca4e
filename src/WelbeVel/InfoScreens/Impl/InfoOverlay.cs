/*
 * Shows or hides a single InfoScreen through hide and show states, and keeps itself in step with
 * InfoScreenManager. When enabled, it waits two end-of-frame points, registers itself as the
 * manager's current state, and then shows or hides to match the manager's IsShowing flag. As an
 * IState, its Enter maps to Show and its Exit maps to Hide.
 */
using UnityEngine;
using System.Collections;
using WelbeVel.InfoScreens.Api;
using WelbeVel.States.Impl.Unity;
using WelbeVel.States;
using WelbeVel.States.Api;
using WelbeVel.Analytics;

namespace WelbeVel.InfoScreens.Impl
{
	public class InfoOverlay : StateMachineBase, IShowable, IState
	{
		/// <summary>
		/// These are the values passed to SwitchState; Awake adds the hide state before the show
		/// state.
		/// </summary>
		public const int HideValue = 0;
		public const int ShowValue = 1;
		
		public InfoScreen Screen;
		public string AnalyticsScreenID;

		protected bool _isShowing;
		protected IScreen _screen;

		public bool IsShowing
		{
			get { return _isShowing; }
		}
		
		protected virtual void Awake() 
		{
			// Awake fails at once without a Screen; if Screen has no IScreen component, the states
			// receive null and do nothing.
			if (Screen == null) throw new System.NullReferenceException("Screen");
			_screen = Screen.GetComponent<IScreen>();

			var hideState = new HideState(_screen);
			var showState = new ShowState(_screen);
			
			AddState(hideState);
			AddState(showState);
		}
		
		protected virtual void OnEnable() {
			StartCoroutine("DelayCall");
		}
		
		protected virtual void OnDisable() {
			// Disabling while showing hides the screen, so _isShowing is false when the overlay is
			// next enabled.
			if (_isShowing) Hide();
		}
		
		/// <summary>
		/// DelayedCall runs after the second end-of-frame wait, not during OnEnable itself.
		/// </summary>
		private IEnumerator DelayCall() {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			DelayedCall ();
		}
		
		protected virtual void DelayedCall() {
			InfoScreenManager.Instance.SetCurrentState(this);
			// Only a mismatch triggers a switch, so a repeated enable does not show again or log
			// another analytics screen.
			if (InfoScreenManager.Instance.IsShowing && !_isShowing) {
				Show();
			}
			else if (!InfoScreenManager.Instance.IsShowing && _isShowing) {
				Hide();
			}
		}
		
		public virtual void Hide() {
			_isShowing = false;
			SwitchState(HideValue);
		}
		
		public virtual void Show() {
			_isShowing = true;
			SwitchState(ShowValue);
			
			// A screen analytics event is sent on each Show, but only when an ID is set.
			if(!string.IsNullOrEmpty(AnalyticsScreenID))
				AnalyticsManager.CreateScreen(AnalyticsScreenID);
		}
		
		public virtual void Enter() {
			Show();
		}
		
		public virtual void Execute() {
			
		}
		
		public virtual void Exit() {
			Hide();
		}
	}
}
