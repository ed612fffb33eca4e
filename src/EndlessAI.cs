using UnityEngine;

/// <summary>
/// The endless mode's enemy: EndlessManager sets its ship type and the wave's stats modifier,
/// which multiplies the ship's health and gun damage (more for an elite).
/// </summary>
public class EndlessAI : Enemy
{
    public float EliteStatsModifier = 1.5f;

    public void SetEnemy(ShipType type, float statsModifier, bool elite)
    {
        ShipType = type;
        this.statsModifier = elite ? statsModifier * EliteStatsModifier : statsModifier;
        name = (elite ? "Elite " : "") + type;
    }

    protected override void InitializeShip(ShipObject obj)
    {
        GetComponent<Health>().StartHealth = ((EnemyShipData)obj.EnemyData).Health;
        base.InitializeShip(obj);
    }
}
