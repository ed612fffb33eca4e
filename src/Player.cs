/*
 * Configures the player's ship from the selected ship, commander and upgrade levels. Speed, armor
 * and gun damage are each interpolated between PlayerShipData's min and max by the upgrade
 * fraction from GetCalcUpgrade, and commander bonuses are added on top. Event handlers answer
 * requests for the player transform and for special-weapon damage, and apply speed pickups. The
 * ship also publishes itself as the global Player variable for behavior trees.
 */
using UnityEngine;
using System.Collections;
using WelbeVel;
using WelbeVel.Utility;
using System;
using BehaviorDesigner.Runtime;

public class Player : PlayerShip
{
    [Header("Sounds")]
    public AudioClip MainFire;
    public AudioClip AutoFire;

    public PlayerShipData PlayerShipData { get; protected set; }
    protected CommanderDataObject commanderData;

    private GameObject flag;


    [Header("Player Damage Testing")]
    public float DamageMainGunsA1 = 50;
    public float DamageMainGunsA2 = 25;
    public float DamageSideGunsB = 0.1f;
    public float DamageSideGunsC = 0.1f;
    public float DamageSideGunsD = 0.1f;

    public float FireRateMainGunsA1 = 1.1f;
    public float FireRateMainGunsA2 = 0.5f;
    public float FireRateSideGunsB = 400f;
    public float FireRateSideGunsC = 250f;
    public float FireRateSideGunsD = 100f;

    protected override void InitializeShip(ShipObject obj)
    {
        ShipDataObject data = obj.ShipData;

        // A direct cast: a ShipData of another type throws here, while a null ShipData gives null
        // and only the later error log reports it.
        PlayerShipData = (PlayerShipData)data;

        base.InitializeShip(obj);

        if (PlayerShipData == null)
        {
            Debug.LogError("Player "+ShipID+" ship does not have PlayerShipData:");
        }

        SpecialFireable[] specialFireables = GetComponents<SpecialFireable>();

        for (int i = 0; i < specialFireables.Length; i++)
        {
            // Each special weapon on the object gets the primary gun's minimum damage as its base.
            specialFireables[i].InitializeSpecial(PlayerShipData.PrimaryGun.Damage.Min);
        }

        if (flag == null)
        {
            // The flag is found once, from the first child Cloth, and reused on later
            // initializations.
            flag = GetComponentInChildren<Cloth>().gameObject;
        }

        ResetFlag();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        EventManager.OnPickup += EventManager_OnPickup;
        EventManager.OnRequestPlayer += EventManager_OnRequestPlayer;
        EventManager.OnRequestSpecialDamage += EventManager_OnRequestSpecialDamage;

    }

    protected override void OnDisable()
    {
        base.OnDisable();

        EventManager.OnPickup -= EventManager_OnPickup;
        EventManager.OnRequestPlayer -= EventManager_OnRequestPlayer;
        EventManager.OnRequestSpecialDamage -= EventManager_OnRequestSpecialDamage;
    }

    protected override void Start()
    {
        base.Start();

        SetupPlayerForAI();

        // commanderData must be set before SetShipStats, which adds commander bonuses from it.
        commanderData = Singleton<Database>.Instance.Commanders[Singleton<Account>.Instance.CurrentCommandorIndex];

		SetupPlayerForAI();
		
		SpawnShip(Singleton<Database>.Instance.Ships[Singleton<Account>.Instance.CurrentShipIndex].ID);

        SetShipStats();
    }

    public void ResetSpeed()
    {
        currentSpeed =  0;
    }

    public void ResetFlag()
    {
        StartCoroutine("FlagReset");
    }

    IEnumerator FlagReset()
    {
        // Keeps the flag inactive through three frame ends, then turns it back on.
        flag.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        flag.SetActive(true);
    } 

    protected float GetCalcUpgrade(UpgradeSlotType slotType)
    {
        // Converts an upgrade level to a fraction; for example level 3 with a max of 10 gives 0.3,
        // which Mathf.Lerp clamps to 0..1.
        float upgradePct = ShipStats.GetUpgrade(slotType).Level / (float)Account.MaxUpgradeLevel;

        return upgradePct;
    }

    public void SetShipStats()
    {
        if (ShipStats != null)
        {
            float upgradePct = GetCalcUpgrade(UpgradeSlotType.Speed);

            // Example: MinSpeed 10, MaxSpeed 20 and an upgrade fraction of 0.3 give 13, plus
            // CommanderSpeed times the commander's speed rating.
            Speed = Mathf.Lerp(PlayerShipData.MinSpeed, PlayerShipData.MaxSpeed, upgradePct) 
                    + PlayerShipData.CommanderSpeed*commanderData.Speed;

            PlayerHealth health = GetComponent<PlayerHealth>();

            if (health != null)
            {
                upgradePct = GetCalcUpgrade(UpgradeSlotType.Armor);

                // Armor is computed the same way as speed and written to StartHealth before
                // ResetHealth is called.
                health.StartHealth = Mathf.Lerp(PlayerShipData.MinArmor, PlayerShipData.MaxArmor, upgradePct) +
                                      PlayerShipData.CommanderArmor*commanderData.Armor;
                health.ResetHealth();
            }
        }
    }
		
    #region Events

    float EventManager_OnRequestSpecialDamage(SpecialType item)
    {
        // Torpedoes deal the primary gun's minimum damage, missiles and airstrikes 1.5 times it
        // (20 becomes 30), and any other type 0.
        switch (item)
        {
            case SpecialType.Torpedo:
                return PlayerShipData.PrimaryGun.Damage.Min * 1f;
            case SpecialType.Missile:
            case SpecialType.Airstrike:
                return PlayerShipData.PrimaryGun.Damage.Min * 1.5f;
            default:
                break;
        }

        return 0;
    }

    public void EventManager_OnPickup(PickupType type, float value)
    {
        switch (type)
        {
            case PickupType.Speed:
                // A speed pickup adds Speed times value for 10 seconds; with Speed 20 and value
                // 0.5 the ship gets +10.
                IncreaseSpeed(Speed * value, 10);
                break;
            default:
                break;
        }
    }

    Transform EventManager_OnRequestPlayer(Transform item)
    {
        // The argument is ignored; any request receives this ship's transform.
        return transform;
    }

    #endregion

	protected override GameObject GetGunForSlot(SlotType slot, bool controllable)
	{
		GameObject gun = null;
        ShipDataObject.GunSlot gunSlot = Data.GunSlots.Find(x => x.SlotType == slot);

        UpgradeSlotType slotType = controllable ? UpgradeSlotType.PrimairyGun : UpgradeSlotType.SecondaryGun;
        UpgradeSlotInfo upInfo = ShipStats.Upgrades.Find(x => x.SlotType == slotType);
        // Maps the upgrade fraction onto the slot's gun list: level 5 of 10 with 4 guns gives
        // 0.5*4-1 = 1, so the second gun; level 0 gives -1, clamped to the first.
        int index = Mathf.RoundToInt(upInfo.Level / (float)Account.MaxUpgradeLevel * gunSlot.UpgradeGunNames.Length - 1);
        index = Mathf.Clamp(index, 0, gunSlot.UpgradeGunNames.Length - 1);

        gun = Singleton<Database>.Instance.GetGun(gunSlot.UpgradeGunNames[index]).Prefab;

		return gun;
	}
	
    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        ProjectileType projectile = ProjectileType.FlakCannon;

        switch (slot)
        {
            case SlotType.SideGunsD:    
            case SlotType.JPSideGunsD:
                    // Only the D side-gun slots fire machine-gun rounds; every other slot uses the
                    // flak cannon default.
                    projectile = ProjectileType.MachineGun;
                    break;
            default:
                break;
        }

        return projectile;
    }
    protected override void GetGunValues(SlotType slot, out float damage, out float fireRate, out float range)
    {
        damage = 2f;
        fireRate = 1f;
        range = 400f;

        float upgradePct = GetCalcUpgrade(UpgradeSlotType.PrimairyGun);

        // Damage scales with upgrade level and commander boost; fire rate and range below always
        // use the Max values.
        float primaryBase = Mathf.Lerp(PlayerShipData.PrimaryGun.Damage.Min, PlayerShipData.PrimaryGun.Damage.Max, upgradePct)+
	                        PlayerShipData.PrimaryGun.Damage.CommanderBoost*commanderData.PrimaryGun;

        upgradePct = GetCalcUpgrade(UpgradeSlotType.SecondaryGun);

        float secondaryBase = Mathf.Lerp(PlayerShipData.AutomaticGun.Damage.Min, PlayerShipData.AutomaticGun.Damage.Max, upgradePct) +
                              PlayerShipData.AutomaticGun.Damage.CommanderBoost*commanderData.AutomaticGun;

        var modifiers = PlayerShipData.GetGunModifiers(slot);

        // Controllable slots use the primary gun's numbers and all others the automatic gun's,
        // each multiplied by the slot's modifiers.
        if (PlayerShipData.GunSlots.Find(x => x.SlotType == slot).Controllable)
        {
            damage = primaryBase * modifiers.Damage;
            fireRate = PlayerShipData.PrimaryGun.FireRate.Max * modifiers.FireRate;
            range = PlayerShipData.PrimaryGun.Range.Max * modifiers.Range;
        }
        else
        {
            damage = secondaryBase * modifiers.Damage;
            fireRate = PlayerShipData.AutomaticGun.FireRate.Max * modifiers.FireRate;
            range = PlayerShipData.AutomaticGun.Range.Max * modifiers.Range;
        }
    }
    protected override AudioClip SetSoundForSlot(SlotType slot)
    {
        AudioClip sound = MainFire;

        switch (slot)
        {
            case SlotType.SideGunsD:  
            case SlotType.JPSideGunsD:
                    // Matches GetProjectileForSlot: the machine-gun slots get the AutoFire clip,
                    // the rest MainFire.
                    sound = AutoFire;
                    break;
            default:
                break;
        }

        return sound;
    }

    public void SetGunForSlot()
    {
        SetGunForSlot(SlotType.MainGunsA1, Singleton<Database>.Instance.GetGun("PrimaryManualGunsA1").Prefab);
    }

    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Player"), -1);
    }

    protected override Fireable AddFireableComponent()
    {
        return gameObject.AddComponent<PlayerFireable>();
    }

    protected override void OnSpeedChanged()
    {
        // Despite the name, this is the speed fraction: currentSpeed 5 with Speed 10 sends 0.5,
        // and reversing sends a negative value.
        float brakeInputPct = currentSpeed / Speed;
        EventManager.PlayerSpeedChanged(brakeInputPct);
    }

    /// <summary>
    /// Setups the player for AI.
    /// </summary>
    private void SetupPlayerForAI()
    {
        // Behavior trees read this global Player variable, as the convoy Follow task set up by
        // SetAI does.
        GlobalVariables.Instance.SetVariable("Player", (SharedGameObject)gameObject);
    }
}
