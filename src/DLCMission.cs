/*
 * Ties a mission's difficulty to the current ship's upgrades: the difficulty from the base Mission
 * is multiplied by an average upgrade level. The average mixes each upgrade slot's stored level
 * with the level returned when GetUpgradeLevel is passed true, weighted by the ship's saved stats,
 * and is cached after the first difficulty request.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Serialize;

public class DLCMission : Mission
{
    public Player CurrentPlayer;

    public float _shipStatsAverage;
    public bool _shipAverageIsSet = false;

    /// <summary>
    /// Averages, over every UpgradeSlotType, a level interpolated per slot, e.g. levels 2 and 4
    /// with a stat of 0.5 give 3 for that slot.
    /// </summary>
    protected float CalcShipStatsAverage()
    {
        string shipID = Singleton<Database>.Instance.Ships[Singleton<Account>.Instance.CurrentShipIndex].ID;

        // The saved stats are XML stored under the ship ID plus "_Stats"; when deserialization
        // yields null, the default stats are used.
        ShipStats shipStats = SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(shipID + "_Stats", string.Empty));

        if (shipStats == null)
        {
            shipStats = CharacterShip.CreateDefaultShipsStats(false);
        }

        PlayerShipData playerShipData = Singleton<Database>.Instance.GetShipData(Singleton<Account>.Instance.CurrentShipIndex);

        // The loop casts each index to UpgradeSlotType, so it relies on the enum values running 0
        // to count minus one.
        int upgradeSlotIterations = System.Enum.GetNames(typeof(UpgradeSlotType)).Length;
        float total = 0;
        for (int k = 0; k < upgradeSlotIterations; k++)
        {
            UpgradeSlotType upgradeType = (UpgradeSlotType)k;
            float upgradeLevel = playerShipData.GetUpgradeLevel(upgradeType);
            float upgradeMax = playerShipData.GetUpgradeLevel(upgradeType, true);
            float upgrade01 = shipStats.GetUpgrade01(upgradeType);

            // Mathf.Lerp clamps the stat weight to 0..1, so a slot never goes outside its two
            // levels.
            total += Mathf.Lerp(upgradeLevel, upgradeMax, upgrade01);
        }
        // A zero total becomes 0.1, so the average, and with it the difficulty multiplier, never
        // drops to exactly zero; with four slots the result is 0.025.
        if (total == 0)
        {
            total = 0.1f;
        }

        return total / upgradeSlotIterations;
    }

    protected override float EventManager_OnRequestDifficulty()
    {
        // calculate shipstat averages to apply as multiplier only once per scene run
        if (!_shipAverageIsSet)
        {
            // The flag is raised before the calculation, so later requests on this instance reuse
            // the cached value.
            _shipAverageIsSet = true;
            _shipStatsAverage = CalcShipStatsAverage();
        }
        return base.EventManager_OnRequestDifficulty() * _shipStatsAverage;
    }
}
