/*
 * Drives a tutorial page sequence by listening to gameplay events and calling Next at each step:
 * firing, changing target, killing one enemy, using specials three times, then using a repair.
 * After the repair a four-second delay advances once more and raises ExternalCompleteMission. Each
 * handler unsubscribes itself and subscribes the next, so the steps must happen in that order.
 * While it runs, each special is set to at least one, saving is suspended, and health below half
 * triggers RecoverHealth. OnDestroy and OnApplicationQuit put the special counts back to their
 * starting values plus any pickups collected.
 */
using DG.Tweening;
using UnityEngine;


public class ShootingTutorial : UIPageSequence
{
    private Player player;

    /// <summary>
    /// Starting amount when it was positive, otherwise 1. The WasEmpty flag records the zero case
    /// so restoring gives 0 plus pickups.
    /// </summary>
    private int torpedoCount = 1;
    private bool torpedoWasEmpty;
    /// <summary>
    /// Pickups gathered during the tutorial, added on top when counts are restored.
    /// </summary>
    private int pickupTorpedo;

    private int repairCount = 1;
    private bool RepairWasEmtpy;
    private int pickupRepair;

    private int airCount = 1;
    private bool AirWasEmtpy;
    private int pickupAir;

    /// <summary>
    /// First counts enemy kills, then is reset to 0 and counts special uses.
    /// </summary>
    private int TargetCount;
    private Health health;
    private Transform target;
    private bool IsMovingScreen;
    private float ScreenTimer;

    private void Start()
    {
        // Runs 0.1 seconds later rather than in this frame.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            GameObject.FindGameObjectWithTag("GameCamera").GetComponent<GameCamera>().yaw = 160; // Set the correct starting angle
        });
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        health = player.GetComponent<Health>();
        GUIInputController.Instance.TurnOffByName("MissionObjectives");
        GUIInputController.Instance.TurnOffByName("Status");
        GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups");
        GUIInputController.Instance.TurnOffByName("NewControls/Pauze");
        GUIInputController.Instance.TurnOffByName("NewControls/Targetting/MissionTimeBG");
        EventManager.OnPickup += OnPickUp;
        EventManager.OnFireInput += OnFired;

        // A count of zero or less is raised to 1 so the power-up step can be done, and the
        // WasEmpty flag is set.
        int SpecialCount = Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo];
        if (SpecialCount <= 0)
        {
            Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo] = 1;
            torpedoWasEmpty = true;
        }
        else
        {
            torpedoCount = Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo];
        }

        SpecialCount = Account.Instance.SpecialPowerAmounts[SpecialType.Repair];
        if (SpecialCount <= 0)
        {
            Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = 1;
            RepairWasEmtpy = true;
        }
        else
        {
            repairCount = Account.Instance.SpecialPowerAmounts[SpecialType.Repair];
        }

        SpecialCount = Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike];
        if (SpecialCount <= 0)
        {
            Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = 1;
            AirWasEmtpy = true;
        }
        else
        {
            airCount = Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike];
        }

        // Suspends saving while the counts are artificial. OnDestroy clears the flag and saves.
        Account.Instance.IgnoreSave = true;
    }

    private void OnPickUp(PickupType type, float value)
    {
        switch (type)
        {
            case PickupType.Airstrike: pickupAir++; break;
            case PickupType.Repair: pickupRepair++; break;
            case PickupType.Torpedo: pickupTorpedo++; break;
        }
        Debug.Log(type);
    }

    private void OnFired()
    {
        Next();
        Debug.Log("Gun Fire!");
        EventManager.OnFireInput -= OnFired;
        EventManager.OnTargetChanged += OnTargetChanged;
    }

    private void OnTargetChanged(Transform item)
    {
        Next();
        Debug.Log("Targeted something!");
        EventManager.OnTargetChanged -= OnTargetChanged;
        EventManager.OnEnemyKilled += OnEnemyKilled;
    }

    private void OnEnemyKilled(Transform item)
    {
        TargetCount++;
        Debug.Log("Enemy Killed, total: " + TargetCount);
        // One kill is enough to pass this step.
        if (TargetCount >= 1)
        {
            Next();
            ShowPoweRups();
            EventManager.OnEnemyKilled -= OnEnemyKilled;
            TargetCount = 0;
            Debug.Log("All targets killed");
        }
    }
    private void ShowPoweRups()
    {
        TargetCount = 0;
        GUIInputController.Instance.TurnOnByName("NewControls/Power-Ups");
        // Keeps the repair button and fire button hidden, so only torpedo and airstrike can be
        // used in this step.
        GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups/Repair");
        GUIInputController.Instance.TurnOffByName("NewControls/Fire");
        EventManager.OnSpecialUsed += OnSpecial;
        // After each use the count is written back to its starting value plus pickups, so specials
        // are never used up during the tutorial. Example: 1 torpedo plus 1 pickup stays at 2 after
        // firing.
        EventManager.OnSpecialUsed += ResetCount;
        EventManager.OnTargetChanged += OnCheckTarget;
    }

    private void OnCheckTarget(Transform item)
    {
        target = item;
    }


    private void ResetCount(SpecialType type, int amount)
    {
        switch (type)
        {
            case SpecialType.Torpedo: Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo] = torpedoCount + pickupTorpedo; break;
            case SpecialType.Repair: Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = repairCount + pickupRepair; break;
            case SpecialType.Airstrike: Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = airCount + pickupAir; break;
        }
    }

    private void OnSpecial(SpecialType type, int amount)
    {
        TargetCount++;
        // Counts uses of any special type. The third use moves on and enables the health step.
        if (TargetCount >= 3)
        {
            Next();
            EventManager.OnSpecialUsed -= OnSpecial;
            EventManager.OnTargetChanged -= OnCheckTarget;
            ShowHealth();
        }
    }

    private void ShowHealth()
    {
        GUIInputController.Instance.TurnOnByName("NewControls/Fire");
        GUIInputController.Instance.TurnOnByName("Status");
        GUIInputController.Instance.TurnOnByName("NewControls/Power-Ups/Repair");
        // Drops the player to half health so there is damage for the repair to fix.
        health.SetHealth(health.StartHealth * 0.5f);
        EventManager.OnSpecialUsed += OnRepair;
    }

    private void OnRepair(SpecialType type, int amount)
    {
        if (type == SpecialType.Repair)
        {
            EventManager.OnSpecialUsed -= OnRepair;
            Next();
            // The final Next and the completion event follow four seconds after the repair.
            DOVirtual.DelayedCall(4, CallFinish);
        }
    }

    private void CallFinish()
    {
        Next();
        MissionEvents.ExternalCompleteMission();
    }

    private void Update()
    {
        // Whenever health is below half of StartHealth, calls RecoverHealth with that half, so the
        // player cannot be killed here.
        if (health != null && health.CurrentHealth < health.StartHealth * 0.5f)
        {
            health.RecoverHealth(health.StartHealth * 0.5f);
        }
    }

    private void OnDestroy()
    {
        EventManager.OnSpecialUsed -= OnRepair;
        EventManager.OnSpecialUsed -= OnSpecial;
        EventManager.OnSpecialUsed -= ResetCount;
        EventManager.OnTargetChanged -= OnCheckTarget;
        EventManager.OnTargetChanged -= OnTargetChanged;
        EventManager.OnEnemyKilled -= OnEnemyKilled;
        EventManager.OnPickup -= OnPickUp;
        EventManager.OnFireInput -= OnFired;

        // Restores the real counts: 0 when the special was empty at start, otherwise the starting
        // amount, plus pickups in both cases.
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = (AirWasEmtpy ? 0 : airCount) + pickupAir;
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Torpedo] = (torpedoWasEmpty ? 0 : torpedoCount) + pickupTorpedo;
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] = (RepairWasEmtpy ? 0 : repairCount) + pickupRepair;
        WelbeVel.Singleton<Account>.Instance.IgnoreSave = false;
        WelbeVel.Singleton<Account>.Instance.Save();
    }

    private void OnApplicationQuit()
    {
        // Same restore as OnDestroy but without calling Save.
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = (AirWasEmtpy ? 0 : airCount) + pickupAir;
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Torpedo] = (torpedoWasEmpty ? 0 : torpedoCount) + pickupTorpedo;
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] = (RepairWasEmtpy ? 0 : repairCount) + pickupRepair;
        WelbeVel.Singleton<Account>.Instance.IgnoreSave = false;
    }



}
