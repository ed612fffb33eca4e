/// <summary>
/// Whether a spawn condition counts enemy ships or ally ships.
/// </summary>
public enum SpawnConditionType
{
    EnemyShips,
    AllyShips
}
