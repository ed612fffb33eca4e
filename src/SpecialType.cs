// Account walks 0..Count-1 and keys the saved stock by name, so the values run from 0 with no gaps.
public enum SpecialType
{
    Airstrike,
    Repair,
    Torpedo,
    Missile
}
