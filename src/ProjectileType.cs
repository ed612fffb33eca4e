// Unknown means no weapon is fitted (Fireable skips it), so it comes first as the default. Torpedo
// and Missile are the shells of the player's special weapons.
public enum ProjectileType
{
    Unknown,
    FlakCannon,
    MachineGun,
    Torpedo,
    Missile
}
