// Callers cast 0..Count-1 to this enum, so the values run from 0 with no gaps.
public enum UpgradeSlotType
{
    PrimairyGun,
    SecondaryGun,
    Armor,
    Speed
}
