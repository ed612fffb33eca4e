/// <summary>
/// Named gun slot layouts that a ship can carry.
/// </summary>
public enum SlotType
{
    MainGunsA1,
    SideGunsD,
    JPSideGunsD
}
