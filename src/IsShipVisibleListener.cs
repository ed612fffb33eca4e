/*
 * Swaps the child under this transform between a full ship and a placeholder, depending on camera
 * visibility. SetShipPrefabs stores both prefabs and a layer callback, then spawns the first
 * instance. Later changes come from the current instance's IsShipVisible events calling
 * SetVisibility. ToggleVisibility hands the old instance to EventManager.ShipRecycle, requests the
 * other prefab through EventManager.RequestEnemy, parents it at local zero, and subscribes to the
 * one event that would flip the state back. After the root Health reports death, no further swaps
 * happen.
 */
using System;
using UnityEngine;

public class IsShipVisibleListener : MonoBehaviour {

    private Transform Currentship;

	private IsShipVisible curShip;
	/// <summary>
	/// Cleared by the root Health's OnDeath; from then on SetVisibility ignores every change.
	/// </summary>
	private bool isAlive = true;
	private GameObject shipPrefab;
	private GameObject placeholderPrefab;

	/// <summary>
	/// True while the full ship is wanted and false for the placeholder; it starts false, so
	/// SetShipPrefabs spawns the placeholder first.
	/// </summary>
	[UnityEngine.HideInInspector]
	public bool VisibilityState;
	protected Database.Ship shipData;

	private Transform destroyedShip;

	private Action<GameObject> setLayer;

	private void Start() {
        transform.root.GetComponent<Health>().OnDeath += isShipDead;
    }

    private void OnDisable() {
		if (curShip != null) {
			curShip.BecameInVisible -= IsInvisible;
			curShip.BecameVisible -= IsVisible;
		}
	}

    /// <summary>
    /// Detaches handlers and returns the current instance; Currentship itself is not cleared.
    /// </summary>
    public void Recycle()
    {
        ResetShip();

		EventManager.ShipRecycle(Currentship);
    }

	private void ResetShip() {
		if (curShip == null) {
			return;
		}

		// Both handlers are removed: ToggleVisibility calls this after SetVisibility has already
		// changed VisibilityState, so the one subscribed may be either.
		curShip.BecameInVisible -= IsInvisible;
		curShip.BecameVisible -= IsVisible;
	}

    private void ToggleVisibility() {
		// Unity's overloaded == reports a destroyed component as null; then only the handlers are
		// detached and nothing is spawned.
		if (this == null) {
			curShip.BecameInVisible -= IsInvisible;
			curShip.BecameVisible -= IsVisible;
			return;
		}

		if (Currentship != null) {
			ResetShip();
			EventManager.ShipRecycle(Currentship);
		}

        GameObject newShip = null;
		if(VisibilityState)
			newShip = EventManager.RequestEnemy(shipPrefab);
		else
		    newShip = EventManager.RequestEnemy(placeholderPrefab);

		if (newShip != null) {
			newShip.transform.SetParent(transform);
			newShip.transform.localPosition = Vector3.zero;
			newShip.transform.localEulerAngles = Vector3.zero;
			Currentship = newShip.transform;
			curShip = newShip.GetComponentInChildren<IsShipVisible>();

		    if (curShip == null)
		        return;

		    if (setLayer != null) {
				// The callback receives this listener's GameObject, not the new instance.
				setLayer(gameObject);
			}

			// A shown ship listens only for becoming invisible, and a placeholder only for
			// becoming visible.
			if (VisibilityState)
				curShip.BecameInVisible += IsInvisible;
			else
				curShip.BecameVisible += IsVisible;
		}
	}

	public void IsVisible() {
		SetVisibility(true);
	}

	public void IsInvisible() {
		SetVisibility(false);
	}

	public void SetVisibility(bool state) {
		// An unchanged state returns early, so repeated events do not respawn instances.
		if(isAlive && VisibilityState != state){
			VisibilityState = state;
			ToggleVisibility();
		}
	}

	public void SetShipPrefabs(GameObject ship, GameObject placeholder, Action<GameObject> action){
		shipPrefab = ship;
		placeholderPrefab = placeholder;
		setLayer = action;

		ToggleVisibility();
	}

	private void isShipDead(){
		isAlive = false;
	}
}
