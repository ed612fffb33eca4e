/*
 * Implements a state that shows the screen it holds when entered; a null screen makes entering do
 * nothing.
 */
using UnityEngine;
using WelbeVel.States.Impl;
using WelbeVel.InfoScreens.Api;

public class ShowState : StateBase
{
	private IScreen _screen;
	
	public ShowState(IScreen screen) {
		SetScreen(screen);
	}

	public void SetScreen(IScreen screen) {
		_screen = screen;
	}
	
	public override void Enter() {
		if(_screen != null)
			_screen.Show();
	}
}
