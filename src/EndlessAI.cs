using UnityEngine;

/// <summary>
/// The endless mode's enemy: EndlessManager sets its ship type and the wave's stats modifier,
/// which multiplies the ship's health and gun damage (more for an elite).
/// </summary>
public class EndlessAI : Enemy
{
    public float EliteStatsModifier = 1.5f;

    private float statsModifier = 1;

    public void SetEnemy(ShipType type, float statsModifier, bool elite)
    {
        ShipType = type;
        this.statsModifier = elite ? statsModifier * EliteStatsModifier : statsModifier;
        name = (elite ? "Elite " : "") + type;
    }

    protected override void InitializeShip(ShipObject obj)
    {
        base.InitializeShip(obj);

        Health health = GetComponent<Health>();
        health.StartHealth = ((EnemyShipData)Data).Health * statsModifier;
        health.ResetHealth();
    }

    protected override void GetGunValues(SlotType slot, out float damage, out float fireRate, out float range)
    {
        base.GetGunValues(slot, out damage, out fireRate, out range);
        damage *= statsModifier;
    }
}
