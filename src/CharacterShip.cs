using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Serialize;
using WelbeVel.Utility;

/// <summary>
/// A ship that spawns its model and guns from the Database by ship ID. Each gun slot of its data
/// gets one Fireable with a gun at every location of the slot; the gun hooks say which gun,
/// projectile, values and sound a slot gets (AI ships take their EnemyShipData's values).
/// </summary>
public class CharacterShip : Ship
{
    public virtual bool IsPlayerController
    {
        get { return false; }
    }

    public string ShipID { get; protected set; }
    public ShipDataObject Data { get; protected set; }
    public ShipStats ShipStats { get; protected set; }

    private Dictionary<SlotType, Fireable> slotFireables = new Dictionary<SlotType, Fireable>();

    /// <summary>
    /// The player's ship brings its saved upgrades; an AI ship with an IsShipVisibleListener lets it
    /// swap the model and its placeholder.
    /// </summary>
    public void SpawnShip(string id)
    {
        ShipID = id;
        Database.Ship ship = Singleton<Database>.Instance.Ships.Find(x => x.ID == id);

        if (IsPlayerController)
        {
            ShipStats = SecurePlayerPrefs.GetString(id + "_Stats", string.Empty).XmlDeserializeFromString<ShipStats>()
                ?? CreateDefaultShipsStats(true);
        }

        IsShipVisibleListener visibleListener = GetComponent<IsShipVisibleListener>();

        if (visibleListener != null)
        {
            visibleListener.SetShipPrefabs(ship.Prefab, ship.Placeholder, SetShipLayer);
        }
        else
        {
            Instantiate(ship.Prefab, transform);
        }

        InitializeShip(ship.Prefab.GetComponent<ShipObject>());
    }

    protected virtual void InitializeShip(ShipObject obj)
    {
        Data = IsPlayerController ? obj.ShipData : obj.EnemyData;

        foreach (ShipDataObject.GunSlot gunSlot in Data.GunSlots)
        {
            Fireable fireable = AddFireableComponent();
            fireable.SlotType = gunSlot.SlotType;
            fireable.Controllable = gunSlot.Controllable;
            fireable.UpsideDown = gunSlot.UpsideDown;
            fireable.ProjectileType = GetProjectileForSlot(gunSlot.SlotType);
            fireable.FireClip = SetSoundForSlot(gunSlot.SlotType);

            float damage, fireRate, range;
            GetGunValues(gunSlot.SlotType, out damage, out fireRate, out range);
            fireable.SetGunValues(damage, fireRate, range);

            slotFireables[gunSlot.SlotType] = fireable;
            SetGunForSlot(gunSlot.SlotType, GetGunForSlot(gunSlot.SlotType, gunSlot.Controllable));
        }

        SetShipLayer(gameObject);

        // The hull's length is the ship's size.
        BoxCollider hull = GetComponentInChildren<BoxCollider>();
        SetShipSize(hull != null ? hull.size.z : 0);
    }

    protected virtual GameObject GetGunForSlot(SlotType slot, bool controllable)
    {
        return Singleton<Database>.Instance.GetGun(Data.GunSlots.Find(x => x.SlotType == slot).UpgradeGunNames[0]).Prefab;
    }

    protected virtual ProjectileType GetProjectileForSlot(SlotType slot)
    {
        return ProjectileType.FlakCannon;
    }

    protected virtual void GetGunValues(SlotType slot, out float damage, out float fireRate, out float range)
    {
        EnemyShipData enemyData = (EnemyShipData)Data;

        damage = enemyData.Damage;
        fireRate = enemyData.FireRate;
        range = enemyData.Range;
    }

    protected virtual AudioClip SetSoundForSlot(SlotType slot)
    {
        return null;
    }

    /// <summary>
    /// Replaces the slot's guns with copies of gunPrefab at the slot's locations, turned and limited
    /// as the data says.
    /// </summary>
    protected void SetGunForSlot(SlotType slot, GameObject gunPrefab)
    {
        Fireable fireable = slotFireables[slot];
        ShipDataObject.GunSlot gunSlot = Data.GunSlots.Find(x => x.SlotType == slot);

        for (int i = 0; i < fireable.Guns.Count; i++)
        {
            Destroy(fireable.Guns[i].gameObject);
        }
        fireable.Guns.Clear();

        for (int i = 0; i < gunSlot.Locations.Count; i++)
        {
            Gun gun = Instantiate(gunPrefab, transform).GetComponent<Gun>();
            gun.transform.localPosition = gunSlot.Locations[i];
            gun.transform.localRotation = Quaternion.Euler(0, gunSlot.YRotation[i], gunSlot.UpsideDown ? 180 : 0);
            gun.SetRotationLimit(gunSlot.RotationLimit[i]);
            fireable.Guns.Add(gun);
        }

        fireable.OnMyGunUpdated();
    }

    protected virtual void SetShipLayer(GameObject go)
    {
        go.SetLayerRecursively(LayerMask.NameToLayer("Enemy"));
    }

    /// <summary>
    /// AI ships fire by themselves at hostile ships in range.
    /// </summary>
    protected virtual Fireable AddFireableComponent()
    {
        return gameObject.AddComponent<GroundFireable>();
    }

    /// <summary>
    /// Fresh stats: every upgrade slot at level 0.
    /// </summary>
    public static ShipStats CreateDefaultShipsStats(bool unlocked)
    {
        ShipStats stats = new ShipStats { Unlocked = unlocked, Upgrades = new List<UpgradeSlotInfo>() };
        foreach (UpgradeSlotType slotType in Enum.GetValues(typeof(UpgradeSlotType)))
        {
            stats.Upgrades.Add(new UpgradeSlotInfo { SlotType = slotType });
        }
        return stats;
    }
}
