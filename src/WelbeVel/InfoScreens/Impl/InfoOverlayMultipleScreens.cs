/*
 * Shows an overlay screen plus one page out of a list of screens, moved through with Next and
 * Prev. Awake builds states for the overlay and a single hide/show pair for the pages.
 * SwitchScreen retargets that pair to the page at _index. When enabled, it registers itself as the
 * manager's current state after half a second, without matching the manager's showing flag.
 */
using UnityEngine;
using WelbeVel.InfoScreens.Api;
using WelbeVel.States.Impl.Unity;
using WelbeVel.States;
using WelbeVel.States.Api;

namespace WelbeVel.InfoScreens.Impl
{
	public class InfoOverlayMultipleScreens : StateMachineBase, IShowable, IState, INext, IPrev
	{
		/// <summary>
		/// These match the order of AddState in Awake: overlay hide, overlay show, page hide, page
		/// show.
		/// </summary>
		public const int HideOverlay = 0;
		public const int ShowOverlay = 1;
		public const int HideScreen = 2;
		public const int ShowScreen = 3;

		public InfoScreen OverlayScreen;
		
		public InfoScreen[] Screens;

		protected IScreen[] _screens;
		protected int _index;
		protected bool _isShowing;
		
		protected IScreen _currentScreen;
		protected IScreen _overlayScreen;

		protected HideState _hideState;
		protected ShowState _showState;

		public bool IsShowing
		{
			get { return _isShowing; }
		}
		
		protected virtual void Awake() 
		{
			if (OverlayScreen == null) throw new System.NullReferenceException("OverlayScreen");
			_overlayScreen = OverlayScreen.GetComponent<IScreen>();

			//Setup screens
			if (Screens == null) throw new System.NullReferenceException("Screens");
			// An empty Screens array is rejected here, so the clamp in KeepInBounds always has a
			// valid upper bound.
			if(Screens.Length == 0) throw new System.IndexOutOfRangeException("Screens");
			_screens = new IScreen[Screens.Length];
			for(var i = 0; i < Screens.Length; ++i)
			{
				var screen = Screens[i];
				// Null entries, and entries without an IScreen, leave a null slot; the states
				// ignore a null screen.
				if(screen != null)
				{
					var infoScreen = screen.GetComponent<IScreen>();
					if(infoScreen != null)
					{
						_screens[i] = infoScreen;
					}
				}
			}

			var hideOverlayState = new HideState(_overlayScreen);
			var showOverlayState = new ShowState(_overlayScreen);
	
			// _index is still 0 in Awake, so the pair starts on the first page.
			_hideState = new HideState(_screens[_index]);
			_showState = new ShowState(_screens[_index]);
			
			AddState(hideOverlayState);
			AddState(showOverlayState);
			
			AddState(_hideState);
			AddState(_showState);
		}
		
		protected virtual void OnEnable() {
			Invoke("DelayedCall", 0.5f);
		}
		protected void DelayedCall() {
			InfoScreenManager.Instance.SetCurrentState(this);
		}
		protected void KeepInBounds() {
			// With 3 screens, Next at index 2 gives 3, which clamps back to 2, so the same page is
			// hidden and shown again.
			_index = Mathf.Clamp(_index, 0, Screens.Length-1);
		}
		protected void SwitchScreen() {
			// The hide state still points at the old page here; it is retargeted only afterwards,
			// so the new page is shown and the old one hidden.
			SwitchState(HideScreen);
			_currentScreen = _screens[_index];
			_hideState.SetScreen(_currentScreen);
			_showState.SetScreen(_currentScreen);
			SwitchState(ShowScreen);
		}
		
		public virtual void Hide() {
			_isShowing = false;
			// Hide and Show pass the state objects directly, alongside the integer overlay
			// constants.
			SwitchState(_hideState);
			SwitchState(HideOverlay);
		}
		
		public virtual void Show() {
			_isShowing = true;
			// Each Show starts again from the first page.
			_index = 0;
            SwitchScreen();
			SwitchState(ShowOverlay);
			SwitchState(_showState);
		}
		
		public virtual void Enter() {
			Show();
		}
		
		public virtual void Execute() {
			
		}
		
		public virtual void Exit() {
			Hide();
		}
		
		public virtual void Next() {
			_index++;
			KeepInBounds();
			SwitchScreen();
		}
		
		public virtual void Prev() {
			_index--;
			KeepInBounds();
			SwitchScreen();
		}
	}
}
