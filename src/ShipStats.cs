using System.Collections.Generic;

/// <summary>
/// A ship's saved state: unlocked or not and one upgrade level per slot.
/// </summary>
public class ShipStats
{
    public bool Unlocked { get; set; }
    public List<UpgradeSlotInfo> Upgrades { get; set; }

    public UpgradeSlotInfo GetUpgrade(UpgradeSlotType slotType)
    {
        return Upgrades.Find(x => x.SlotType == slotType);
    }

    /// <summary>
    /// The slot's upgrade level as a fraction of the highest level, 0 to 1.
    /// </summary>
    public float GetUpgrade01(UpgradeSlotType slotType)
    {
        return GetUpgrade(slotType).Level / (float)Account.MaxUpgradeLevel;
    }
}
