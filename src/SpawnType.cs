// Spawner keeps a SpawnType field but reads no value of it.
public enum SpawnType
{
}
