/*
 * Spawns one aircraft behind the main camera, aimed at the current target, whenever an airstrike
 * special is used, with a shorter cooldown when the current ship fires airstrikes as its primary
 * weapon.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class AirstrikeSpawner : MonoBehaviour
{
	public GameObject AircraftPrefab;

	Transform currentTarget;

	float fireCooldown = 3;
	float primaryFireCooldown = 1;
	float previousFireTime;

	bool primaryFireAirstrike = false;

	public GameObject[] enableOnPrimaryFire;

	void OnEnable ()
	{
		EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
		EventManager.OnTargetChanged += EventManager_OnTargetChanged;

		// For Lexington or Hiryu the airstrike acts as primary fire: the listed objects are
		// enabled and the cooldown drops from 3 seconds to 1.
		if (Database.Instance.Ships[Account.Instance.CurrentShipIndex].ID == "Lexington" || Database.Instance.Ships[Account.Instance.CurrentShipIndex].ID == "Hiryu") {
			primaryFireAirstrike = true;
			for (int i = 0; i < enableOnPrimaryFire.Length; i++) {
				enableOnPrimaryFire [i].SetActive(true);
			}
		}
		// Setting the last shot one cooldown into the past lets the first airstrike fire at once.
		// For example, at time 10 with a 3-second cooldown, 7 + 3 is not greater than 10.
		previousFireTime = Time.time - (primaryFireAirstrike ? primaryFireCooldown : fireCooldown);
	}

	void OnDisable ()
	{
		EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
		EventManager.OnTargetChanged -= EventManager_OnTargetChanged;

		primaryFireAirstrike = false;
	}

	void EventManager_OnSpecialUsed (SpecialType type, int amount)
	{
		if (type == SpecialType.Airstrike && amount == 1) {
			FireAirstrike();
		}
	}

	void EventManager_OnTargetChanged (Transform target)
	{
		currentTarget = target;
	}

	void FireAirstrike ()
	{
		// With no target, or while cooling down, a stocked airstrike is refunded and saved,
		// because Account has already subtracted it.
		if (currentTarget == null || (previousFireTime + (primaryFireAirstrike ? primaryFireCooldown : fireCooldown) > Time.time)) {
			if (!primaryFireAirstrike) {
				Account.Instance.SpecialPowerAmounts [SpecialType.Airstrike]++;
				Account.Instance.Save();
			}
			return;
		}
		previousFireTime = Time.time;

        Transform cam = Camera.main.transform;
        // The spawn point is 10 units behind the camera, shifted up to 200 units sideways, at
        // height 100, and faces the camera's yaw.
        Vector3 spawnPos = cam.position + (-10 * cam.forward) + (Random.Range(-200f, 200f) * cam.right);
        spawnPos = new Vector3(spawnPos.x, 100, spawnPos.z);
        Quaternion spawnRotation = Quaternion.Euler(0, cam.eulerAngles.y, 0);

        GameObject go = Instantiate(AircraftPrefab, spawnPos, spawnRotation);
        go.GetComponent<BehaviorTree>().GetVariable("Target").SetValue(currentTarget);
	}
}
