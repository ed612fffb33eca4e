/// <summary>
/// Serializable value holders: a min, max and commander boost triple, a gun's three such triples,
/// per-slot-type gun values starting at 1, and a level paired with an upgrade slot.
/// </summary>
[System.Serializable]
public class Range
{
    public float CommanderBoost = 0;
    public float Max = 0;
    public float Min = 0;
}

[System.Serializable]
public class GunInfo
{
    public Range Damage;
    public Range Range;
    public Range FireRate;
}

[System.Serializable]
public class GunSlotTypeModifier
{
    public SlotType SlotType;
    /// <summary>
    /// Written fully qualified because the file has no UnityEngine using directive and declares its
    /// own global Range class.
    /// </summary>
    [UnityEngine.Space]
    [UnityEngine.Range(0, 1)]
    public float Damage = 1f;
    [UnityEngine.Space]
    [UnityEngine.Range(0, 1)]
    public float Range = 1f;
    [UnityEngine.Space]
    [UnityEngine.Range(0, 1)]
    public float FireRate = 1f;
}


[System.Serializable]
public class UpgradeSlotInfo
{
    public int Level;
    public UpgradeSlotType SlotType;
}
