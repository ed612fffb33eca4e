/*
 * Keeps the first instance as a static singleton and destroys any later GameObject that carries
 * one. Overlays register through SetCurrentState, which only stores the state. Show switches to
 * the stored state, and Hide switches to null.
 */
using UnityEngine;
using WelbeVel.States.Impl.Unity;
using WelbeVel.States;
using WelbeVel.States.Api;
using WelbeVel.InfoScreens.Api;

namespace WelbeVel.InfoScreens.Impl
{
	public class InfoScreenManager : StateMachineBase, IShowable
	{
		private static InfoScreenManager _instance;
		protected bool _isShowing;
		public static InfoScreenManager Instance
		{
			get { return _instance; }
		}
		public bool IsShowing
		{
			get { return _isShowing; }
		}
		
		protected virtual void Awake() {
			// The duplicate's whole GameObject is destroyed, not just this component.
			if (Instance != null) { Destroy(gameObject); return; }
			_instance = this;
		}
		
		public void Toggle() {
			if(!_isShowing)
				Show();
			else
				Hide();
		}
		
		public virtual void Show() {
            _isShowing = true;
            SwitchState(_currentState);
		}
		
		public virtual void Hide() {
			_isShowing = false;
			SwitchState ((IState)null);
		}
		
		public virtual void SetCurrentState(IState state) {
			// Registering does not switch states, so a new state takes effect only on the next
			// Show.
			_currentState = state;
		}
	}
}
