using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;

/// <summary>
/// A ship on show in the garage: its model, data and saved stats (key "ShipID_Stats"). Locked
/// ships wear LockedMaterial; a previewed gun set wears PreviewMaterial.
/// </summary>
public class GaragePlayer : MonoBehaviour
{
    public Material LockedMaterial;
    public Material PreviewMaterial;

    public Action OnShipStatsChanged;

    public string ShipID { get; protected set; }
    public ShipDataObject Data { get; protected set; }
    public PlayerShipData PlayerShipData { get; protected set; }
    public ShipStats ShipStats { get; protected set; }
    public Rigidbody Rigidbody { get; protected set; }

    protected GameObject _ship;
    protected Dictionary<UpgradeSlotType, List<GameObject>> _gunSets = new Dictionary<UpgradeSlotType, List<GameObject>>();
    protected Dictionary<Renderer, Material> _materials = new Dictionary<Renderer, Material>();

    void Awake()
    {
        Rigidbody = GetComponent<Rigidbody>();
    }

    public void SpawnShip(string id)
    {
        ShipID = id;
        _ship = Instantiate(Database.Instance.Ships.Find(x => x.ID == id).Prefab, transform);
        Data = _ship.GetComponent<ShipObject>().ShipData;
        PlayerShipData = (PlayerShipData)Data;
        KeepMaterials(_ship);

        Load();
        CreateNewSet(UpgradeSlotType.PrimairyGun, ShipStats.GetUpgrade(UpgradeSlotType.PrimairyGun).Level, false);
        CreateNewSet(UpgradeSlotType.SecondaryGun, ShipStats.GetUpgrade(UpgradeSlotType.SecondaryGun).Level, false);
    }

    /// <summary>
    /// Without saved stats the ship starts at level 0, unlocked unless its data says Locked.
    /// </summary>
    public void Load()
    {
        ShipStats = SecurePlayerPrefs.GetString(ShipID + "_Stats", string.Empty).XmlDeserializeFromString<ShipStats>()
            ?? CharacterShip.CreateDefaultShipsStats(!PlayerShipData.Locked);
    }

    public void Save()
    {
        SecurePlayerPrefs.SetString(ShipID + "_Stats", ShipStats.XmlSerializeToString());
        ShipStatsChanged();
    }

    public void ShipStatsChanged()
    {
        if (OnShipStatsChanged != null)
            OnShipStatsChanged();
    }

    /// <summary>
    /// Mounts the guns of the upgrade level on the slots the upgrade drives: the controllable slots
    /// for the primary gun, the others for the secondary. Armor and Speed show no guns.
    /// </summary>
    public void CreateNewSet(UpgradeSlotType slotType, int level, bool preview)
    {
        if (slotType != UpgradeSlotType.PrimairyGun && slotType != UpgradeSlotType.SecondaryGun)
            return;

        List<GameObject> guns;
        if (_gunSets.TryGetValue(slotType, out guns))
        {
            foreach (GameObject gun in guns)
            {
                foreach (Renderer rend in gun.GetComponentsInChildren<Renderer>(true))
                    _materials.Remove(rend);
                Destroy(gun);
            }
        }
        guns = _gunSets[slotType] = new List<GameObject>();

        foreach (ShipDataObject.GunSlot gunSlot in Data.GunSlots)
        {
            if (gunSlot.Controllable != (slotType == UpgradeSlotType.PrimairyGun) || gunSlot.UpgradeGunNames.Length == 0)
                continue;

            // The same pick as the player's ship: level 5 takes the last gun, level 0 the first.
            int index = Mathf.Clamp(Mathf.RoundToInt(level / 5f * gunSlot.UpgradeGunNames.Length - 1), 0, gunSlot.UpgradeGunNames.Length - 1);
            GameObject prefab = Database.Instance.GetGun(gunSlot.UpgradeGunNames[index]).Prefab;

            for (int i = 0; i < gunSlot.Locations.Count; i++)
            {
                GameObject gun = Instantiate(prefab, _ship.transform);
                gun.transform.localPosition = gunSlot.Locations[i];
                gun.transform.localRotation = Quaternion.Euler(0, gunSlot.YRotation[i], gunSlot.UpsideDown ? 180 : 0);
                KeepMaterials(gun);
                guns.Add(gun);

                if (preview)
                {
                    foreach (Renderer rend in gun.GetComponentsInChildren<Renderer>(true))
                        rend.material = PreviewMaterial;
                }
            }
        }
    }

    public void ResetAllMaterials()
    {
        foreach (KeyValuePair<Renderer, Material> pair in _materials)
        {
            if (pair.Key != null)
                pair.Key.material = ShipStats.Unlocked ? pair.Value : LockedMaterial;
        }
    }

    protected void KeepMaterials(GameObject go)
    {
        foreach (Renderer rend in go.GetComponentsInChildren<Renderer>(true))
            _materials[rend] = rend.material;
    }
}
