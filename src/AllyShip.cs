using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using WelbeVel;
using WelbeVel.Utility;
using BehaviorDesigner.Runtime.Tactical;

/// <summary>
/// Registers the ally and spawns its ship on the ally layer.
/// </summary>
public class AllyShip : Enemy
{
    /// <summary>
    /// Replaces the Enemy start: the ship is registered as an ally first, then spawned by its ship
    /// type name.
    /// </summary>
    protected override void Start()
    {
        EventManager.RegisterAlly(transform);

        SpawnShip(ShipType.ToString());
    }

    /// <summary>
    /// Puts the ally's ship on the Ally layer instead of the enemy layer.
    /// </summary>
    protected override void SetShipLayer(GameObject go)
    {
		go.SetLayerRecursively (LayerMask.NameToLayer ("Ally"));
    }
}
