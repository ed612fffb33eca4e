/*
 * Holds the game's tables as lists: ships, projectiles, guns, pickups, flags and commanders. Ini
 * replaces each list with the one in its Resources asset, and the lookups search these lists
 * linearly. Each lookup returns the first match, or null when none is found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

/// <summary>
/// The game's data, read from Resources/Database by the instance that is kept.
/// </summary>
public class Database : Singleton<Database>
{
    /// <summary>
    /// One ship entry, looked up by ID from CharacterShip and GaragePlayer.
    /// </summary>
    [Serializable]
    public class Ship
    {
        public string ID;
        public FactionType FactionType;
        public bool ShopItem;
        // The ship's model; its ShipObject holds the ship's data.
        public GameObject Prefab;
        // An AI ship's model while it is out of sight.
        public GameObject Placeholder;
    }

    [Serializable]
    public class Flag
    {
        public string ID;
        public string Path;
        public FlagCategory FlagCat;
        public Sprite Icon;
        public Texture Texture;
    }

    /// <summary>
    /// The ship list asset, Resources/Database/Ships.
    /// </summary>
    public class ShipList : ScriptableObject
    {
        /// <summary>
        /// The asset's list is assigned directly to Database.Ships in Ini, so both refer to one
        /// list object.
        /// </summary>
        public List<Ship> Ships = new List<Ship>();
    }

    public List<Ship> Ships = new List<Ship>();

    [Serializable]
    public class Projectile
    {
        public ProjectileType Type;
        public GameObject Shell;
    }

    [Serializable]
    public class Gun
    {
        public string ID;
        public GameObject Prefab;
    }

    [Serializable]
    public class Pickup
    {
        public PickupType Type;
        public GameObject Prefab;
    }

    /// <summary>
    /// The list asset of one table: Resources/Database/Projectiles, Guns and Pickups.
    /// </summary>
    public class Table<T> : ScriptableObject
    {
        public List<T> Items = new List<T>();
    }

    public List<Projectile> Projectiles = new List<Projectile>();
    public List<Gun> Guns = new List<Gun>();
    public List<Pickup> Pickups = new List<Pickup>();
    public List<Flag> Flags = new List<Flag>();
    public List<CommanderDataObject> Commanders = new List<CommanderDataObject>();

    /// <summary>
    /// List.Find returns the first flag with this ID, or null when none matches.
    /// </summary>
    public Flag GetFlag(string id)
    {
        return Flags.Find(x => x.ID == id);
    }

    public Projectile GetProjectile(ProjectileType type)
    {
        return Projectiles.Find(x => x.Type == type);
    }

    public Gun GetGun(string id)
    {
        return Guns.Find(x => x.ID == id);
    }

    public Pickup GetPickup(PickupType type)
    {
        return Pickups.Find(x => x.Type == type);
    }

    /// <summary>
    /// Indexes the list by position; the direct cast throws InvalidCastException if the ship's
    /// ShipData is not a PlayerShipData.
    /// </summary>
    public PlayerShipData GetShipData(int index)
    {
        return (PlayerShipData)Ships[index].Prefab.GetComponent<ShipObject>().ShipData;
    }

    protected override void Ini()
    {
        // Each table comes from its own asset under Resources/Database; if one is missing, Load
        // returns null and reading its list throws, stopping the loads after it.
        Ships = Resources.Load<ShipList>("Database/Ships").Ships;
        Projectiles = Resources.Load<Table<Projectile>>("Database/Projectiles").Items;
        Guns = Resources.Load<Table<Gun>>("Database/Guns").Items;
        Pickups = Resources.Load<Table<Pickup>>("Database/Pickups").Items;
        Flags = Resources.Load<Table<Flag>>("Database/Flags").Items;
        Commanders = Resources.Load<Table<CommanderDataObject>>("Database/Commanders").Items;
    }
}
