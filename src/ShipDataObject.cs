/*
 * Abstract asset shared by player and enemy ship data, holding a UI name, flag sprite and vertical
 * offset, plus a list of gun slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ShipDataObject : ScriptableObject
{
    [Header("UI")]
    public string UIFriendlyName;
    public Sprite UIFlag;
    public float yOffset;
    [Space]
    [Header("Guns")]

    public List<GunSlot> GunSlots = new List<GunSlot>();

    [Serializable]
    public class GunSlot
    {
        public SlotType SlotType;
        public List<Vector3> Locations = new List<Vector3>();
        public List<float> YRotation = new List<float>();
        public List<Vector2> RotationLimit = new List<Vector2>();
        public bool Controllable;
        public bool UpsideDown;
        public string[] UpgradeGunNames;
    }
}
