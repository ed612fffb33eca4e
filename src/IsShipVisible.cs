/*
 * Relays Unity's renderer visibility callbacks on this GameObject as BecameVisible and
 * BecameInVisible events to subscribers.
 */
using UnityEngine;


public class IsShipVisible : MonoBehaviour {

	public void OnBecameVisible() {

		if (BecameVisible != null) {
			BecameVisible();
		}
	}

	public void OnBecameInvisible() {

		if (BecameInVisible != null) {
			BecameInVisible();
		}
	}

	public event EventManager.Event BecameVisible;
	public event EventManager.Event BecameInVisible;
}
