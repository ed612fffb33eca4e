/*
 * Update picks a target every frame, aims the guns at it and fires the automatic weapons. The
 * fire-input event does the aiming and firing for controllable weapons. The target-changed event
 * stores the player's chosen target, which only controllable weapons use. Projectiles come from
 * EventManager's spawn request and are put on this weapon's layer.
 */
using UnityEngine;

/// <summary>
/// The player's weapon on one slot. Turrets follow the chosen target, or else the closest enemy in
/// range. Controllable guns fire on the fire input (straight ahead when nothing is in sight);
/// the others fire by themselves at what they follow.
/// </summary>
public class PlayerFireable : Fireable
{
    /// <summary>
    /// Set by TargetChanged and may be null. It is read only when Controllable.
    /// </summary>
    private Transform target;

    void OnEnable()
    {
        EventManager.OnFireInput += EventManager_OnFireInput;
        EventManager.OnTargetChanged += EventManager_OnTargetChanged;
    }

    void OnDisable()
    {
        EventManager.OnFireInput -= EventManager_OnFireInput;
        EventManager.OnTargetChanged -= EventManager_OnTargetChanged;
    }

    void Update()
    {
        Transform t = GetTarget();

        if (t == null)
        {
            return;
        }

        // Controllable guns are aimed here too, so they keep tracking between shots.
        Aim(t.position);

        if (!Controllable)
        {
            OnFireCommand(t.position, t);
        }
    }

    private void EventManager_OnFireInput()
    {
        if (!Controllable)
        {
            return;
        }

        Transform t = GetTarget();
        // With nothing in sight it aims at a point range units straight ahead. For example, a
        // range of 100 gives position + forward * 100.
        Vector3 targetPosition = t != null ? t.position : transform.position + transform.forward * range;

        Aim(targetPosition);
        OnFireCommand(targetPosition, t);
    }

    private void EventManager_OnTargetChanged(Transform item)
    {
        target = item;
    }

    private Transform GetTarget()
    {
        // The chosen target is returned without any range or health check.
        if (target != null && Controllable)
        {
            return target;
        }

        Transform closest = null;
        // Squared distances are compared, so only enemies strictly inside range count. For
        // example, a range of 50 starts the bound at 2500.
        float closestDistance = range * range;
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        for (int i = 0; i < enemies.Length; i++)
        {
            Health health = enemies[i].GetComponent<Health>();
            float distance = (enemies[i].transform.position - transform.position).sqrMagnitude;

            // Enemies with no Health, or with Health that is not alive, are passed over.
            if (health != null && health.IsAlive() && distance < closestDistance)
            {
                closest = enemies[i].transform;
                closestDistance = distance;
            }
        }

        return closest;
    }

    private void Aim(Vector3 targetPosition)
    {
        // Only the yaw is used, so the guns turn about the vertical axis.
        float rotation = Quaternion.LookRotation(targetPosition - transform.position).eulerAngles.y;

        for (int i = 0; i < Guns.Count; i++)
        {
            Guns[i].Rotate(rotation);
        }
    }

    protected override void OnGunFired()
    {
        EventManager.GunsFired(Controllable ? 1f : 0.2f);
    }

    protected override GameObject SpawnProjectile()
    {
        GameObject go = EventManager.RequestSpawnProjectile(shell);
        SetLayer(go);

        return go;
    }
}
