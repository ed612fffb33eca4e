/*
 * Stores one commander's editor-made profile: name, avatars, rank, currency amounts, four stats
 * the inspector limits to 0..1, and a locked flag that starts true. GetCommanderValue maps an
 * upgrade slot to the matching stat, so per-slot code can read the commander's value.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Commander", menuName = "Warships/Commander", order = 1)]
public class CommanderDataObject : ScriptableObject
{
    [Header("Commander Info")]
    public string Name;
    public Sprite Avatar;
    public Sprite AvatarBW;
    public int Rank;
    [Header("Currency")]
    public int SoftCurrency;
    public int HardCurrency;

    [Header("Stats")]
    [Range(0, 1)]
    public float PrimaryGun;
    [Range(0, 1)]
    public float AutomaticGun;
    [Range(0, 1)]
    public float Armor;
    [Range(0, 1)]
    public float Speed;

    public bool Locked = true;

    public float GetCommanderValue(UpgradeSlotType upgradeSlot)
    {
        switch (upgradeSlot)
        {
            case UpgradeSlotType.PrimairyGun:
                return PrimaryGun;
            case UpgradeSlotType.SecondaryGun:
                return AutomaticGun;
            case UpgradeSlotType.Armor:
                return Armor;
            case UpgradeSlotType.Speed:
                return Speed;
            // Any slot outside the four listed cases gets 0.
            default:
                return 0;
        }
    }
}
