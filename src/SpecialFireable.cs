/*
 * A Fireable fired by a special-use event instead of by cooldown. While enabled it listens, and a
 * use of its own SpecialPowerType fires it. Torpedo sends three unspread shots ahead along the
 * camera's flattened forward, 50 units apart sideways. Missile fires at its own position with
 * spread. Projectiles come from EventManager instead of Instantiate, and each gets a layer chosen
 * by type.
 */
using UnityEngine;
using WelbeVel.Utility;

public class SpecialFireable : Fireable
{
    [Header("Special Power variables")]
    public SpecialType SpecialPowerType;

    private void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
        // Each enable resets damage to 100, so an InitializeSpecial value set before a later
        // enable is lost.
        damage = 100;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
    }

    private void EventManager_OnSpecialUsed(SpecialType type, int amount)
    {
        if (type == SpecialPowerType)
        {
            FireSpecial();
        }
    }

    public void InitializeSpecial(float mainDamage)
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
            {
                    // With mainDamage 40, Torpedo deals 60. Types not listed keep their current
                    // damage.
                    damage = mainDamage * 1.5f;
                    break;
            }
            case SpecialType.Missile:
            {
                    damage = mainDamage * 1;
                    break;
            }
        }
    }

    private void FireSpecial()
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
            {
                    Transform cameraTransform = Camera.main.transform;
                    Vector3 forw = Camera.main.transform.forward;
                    // The flattened forward is not normalized, so looking down shortens the reach.
                    // A forward of (0, -0.6, 0.8) aims 600 units ahead.
                    OnFireCommand(transform.position + new Vector3(forw.x, 0, forw.z) * 750 + cameraTransform.right * 50, null, true);
                    OnFireCommand(transform.position + new Vector3(forw.x, 0, forw.z) * 750, null, true);
                    OnFireCommand(transform.position + new Vector3(forw.x, 0, forw.z) * 750 - cameraTransform.right * 50, null, true);
                    break;
            }
            case SpecialType.Missile:
            {
                    OnFireCommand(transform.position, null, false);
                    break;
            }
        }              
    }

    protected override GameObject SpawnProjectile()
    {
		GameObject go = EventManager.RequestSpawnProjectile(shell);
        SetLayer(go);
              
        return go;
    }

    protected override void SetLayer(GameObject go)
    {
        string layerName = "SpecialPower";

        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
            // Types not listed also fall back to the SpecialPower layer set above.
            layerName = "SpecialPower";
            break;
            case SpecialType.Airstrike:
            layerName = "SpecialPower";
            break;
            case SpecialType.Missile:
            layerName = "EnemyDetection";
            break;
        }

		go.SetLayerRecursively (LayerMask.NameToLayer(layerName));
    }

    
    protected override bool CanAttack(Gun gun)
    {
        // Every gun fires on each trigger, and Gun's cooldown timer is never read or set.
        return true;
    }
}
