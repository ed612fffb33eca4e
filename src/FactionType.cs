/// <summary>
/// The side a ship belongs to, kept in Database.Ship.FactionType.
/// </summary>
public enum FactionType
{
    None,
    All,
    Allies,
    Axis
}
