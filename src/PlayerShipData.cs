/*
 * Extends the shared ship data with what a purchasable player ship needs: prices and store flags,
 * a 0..1 level range per upgrade stat, value ranges for guns, armor and speed, per-slot gun
 * modifiers and per-slot upgrade costs. GetUpgradeLevel picks the stored minimum or maximum level
 * for a slot, and GetGunModifiers looks up the modifier for a gun slot type.
 */
using System;
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP.UI;

[System.Serializable]
[CreateAssetMenu(fileName = "PlayerShipData", menuName = "Warships/PlayerShipData", order = 1)]
public class PlayerShipData : ShipDataObject
{
    [Header("Item Info")]
    public int SoftCurrency;
    public int HardCurrency;
    public bool IAPOnly;
    public bool DailyRewards;
    [IAPProductsName]
    public string IAPId;
    public CameraSetting ShopCameraSettings;

    [Header("Ship Stats")]
    [Range(0f, 1f)]
    public float PrimaryGunLvlMax;
    [Range(0f, 1f)]
    public float PrimaryGunLvlMin;

    public GunInfo PrimaryGun;

    [Space]
    [Range(0f, 1f)]
    public float AutomaticGunLvlMax;
    [Range(0f, 1f)]
    public float AutomaticGunLvlMin;

    public GunInfo AutomaticGun;

    [Space]
    [Range(0f, 1f)]
    public float ArmorLvlMax;
    [Range(0f, 1f)]
    public float ArmorLvlMin;
    public float CommanderArmor;
    public float MaxArmor;
    public float MinArmor;

    [Space]
    [Range(0f, 1f)]
    public float SpeedLvlMax;
    [Range(0f, 1f)]
    public float SpeedLvlMin;
    public float CommanderSpeed;
    public float MaxSpeed;
    public float MinSpeed;

    [Space]
    public GunSlotTypeModifier[] GunModifiers;

    [Space]
    public UpgradeInfo[] UpgradeItems;

    public bool Locked = true;
    public float RewardMultiplier = 1;

    /// <summary>
    /// With getMax left false the minimum is returned; a slot outside the four cases returns 0.
    /// </summary>
    public float GetUpgradeLevel(UpgradeSlotType slot, bool getMax = false)
    {
        switch (slot)
        {
            case UpgradeSlotType.PrimairyGun:
                return getMax ? PrimaryGunLvlMax : PrimaryGunLvlMin;
            case UpgradeSlotType.SecondaryGun:
                return getMax ? AutomaticGunLvlMax : AutomaticGunLvlMin;
            case UpgradeSlotType.Armor:
                return getMax ? ArmorLvlMax : ArmorLvlMin;
            case UpgradeSlotType.Speed:
                return getMax ? SpeedLvlMax : SpeedLvlMin;
        }
        return 0;
    }

    public GunSlotTypeModifier GetGunModifiers(SlotType slotType)
    {
        // Array.Find returns the first match, so a second entry for the same slot type is ignored;
        // no match gives null.
        GunSlotTypeModifier Modifier = Array.Find(GunModifiers, a => a.SlotType == slotType);
        if(Modifier == null)
        {
            // A fresh modifier has Damage, Range and FireRate all at 1 and the default slot type,
            // and it is not added to GunModifiers.
            return new GunSlotTypeModifier();
        }
        return Modifier;
    }

    [Serializable]
    public class UpgradeInfo
    {
        public UpgradeSlotType UpgradeSlot;
        public UpgradeCurrency[] UpgradeCurrencys;

    }

    [Serializable]
    public class UpgradeCurrency
    {
        public int Currency;
        public CurrencyType CurrencyType = CurrencyType.SoftCurrency;
    }

}
