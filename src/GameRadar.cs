/*
 * Drives a radar display from global EventManager events. Registration events add a blip whose
 * image matches the role (enemy, ally, destination or target), and kill and unregister events
 * remove it. Player registration stores the tracked transform and calls Initialize. Camera yaw
 * events are stored and handed back as the player rotation the base class asks for, so the radar
 * turns with the camera rather than the player's own heading. Subscriptions are added in OnEnable
 * and removed in OnDisable, so a disabled radar gets no events.
 */
using UnityEngine;

public class GameRadar : Radar {
	/// <summary>
	/// Latest camera yaw from OnCameraYawChanged; stays 0 until the first such event.
	/// </summary>
	private float yaw;

	public UnityEngine.UI.Image TargetSprite;
	/// <summary>
	/// RectTransform of TargetSprite; its sizeDelta is copied onto blips that become targets.
	/// </summary>
	private RectTransform target;

	private void OnEnable() {
		EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
		EventManager.OnRegisterEnemy += EventManager_OnRegisterEnemy;
		EventManager.OnRegisterAlly += EventManager_OnRegisterAlly;
		EventManager.OnRegisterTargetEnemy += EventManager_OnRegisterTargetEnemy;
		EventManager.OnAllyKilled += EventManager_OnAllyKilled;
		EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
		EventManager.OnRegisterDestination += EventManager_OnRegisterDestination;
		EventManager.OnUnregisterDestination += EventManager_OnUnregisterDestination;
		EventManager.OnCameraYawChanged += EventManager_OnCameraYawChanged;

		// Cached here so EventManager_OnRegisterTargetEnemy can copy the target size without
		// looking it up each time.
		target = TargetSprite.GetComponent<RectTransform>();
	}
	private void OnDisable() {
		EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
		EventManager.OnRegisterEnemy -= EventManager_OnRegisterEnemy;
		EventManager.OnRegisterAlly -= EventManager_OnRegisterAlly;
		EventManager.OnRegisterTargetEnemy -= EventManager_OnRegisterTargetEnemy;
		EventManager.OnAllyKilled -= EventManager_OnAllyKilled;
		EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
		EventManager.OnRegisterDestination -= EventManager_OnRegisterDestination;
		EventManager.OnUnregisterDestination -= EventManager_OnUnregisterDestination;
		EventManager.OnCameraYawChanged -= EventManager_OnCameraYawChanged;
	}

	/// <summary>
	/// An item already on the radar keeps its blip and only gets the target sprite and size;
	/// otherwise a new blip is made from TargetSprite.
	/// </summary>
	private void EventManager_OnRegisterTargetEnemy(Transform item) {
		var blip = Blips.Find(x => x.target == item);
		if (blip != null) {
			blip.image.sprite = TargetSprite.sprite;
			blip.image.GetComponent<RectTransform>().sizeDelta = target.sizeDelta;
		} else {
			SetEntitiy(item, TargetSprite);
		}
	}
	private void EventManager_OnRegisterAlly(Transform item) {
		SetEntitiy(item, AllyPrefab);
	}
	private void EventManager_OnAllyKilled(Transform item) {
		RemoveEntity(item);
	}
	private void EventManager_OnRegisterDestination(Transform item) {
		SetEntitiy(item, DestinationPrefab);
	}
	private void EventManager_OnUnregisterDestination(Transform item) {
		RemoveEntity(item);
	}
	/// <summary>
	/// Each player registration replaces the tracked transform and calls Initialize again.
	/// </summary>
	private void EventManager_OnRegisterPlayer(Transform item) {
		player = item;
		Initialize();
	}
	private void EventManager_OnRegisterEnemy(Transform item) {
		SetEntitiy(item, EnemyPrefab);
	}
	private void EventManager_OnEnemyKilled(Transform item) {
		RemoveEntity(item);
	}

	private void EventManager_OnCameraYawChanged(float item) {
		yaw = item;
	}
	/// <summary>
	/// Gives the base class the camera yaw instead of the player's rotation.
	/// </summary>
	protected override float GetPlayerRotation() {
		return yaw;
	}
}
