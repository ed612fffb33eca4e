/*
 * Gives the submarine ship "USSGato" its weapons: fire input launches homing missiles and torpedo
 * clicks launch torpedoes, each with its own one-second cooldown. OnEnable checks the selected
 * ship through the Database and Account singletons and subscribes only for that ship. Each shot is
 * reported by raising SpecialUsed.
 */
using UnityEngine;

public class SubmarineFire : MonoBehaviour 
{
    private float previousTorpedoFireTime;
    private float previousHomingFireTime;
    private float torpedoCooldown = 1;
    private float homingMissileCooldown = 1;
    private bool primaryTorpedoFire;
    public GameObject[] enableOnPrimaryFire;

	void OnEnable () 
    {
        Database database = WelbeVel.Singleton<Database>.Instance;
        Account account = WelbeVel.Singleton<Account>.Instance;

        // The account's current ship index picks the ship entry in the database, whose ID decides
        // the weapon setup.
        string shipId = database.Ships[account.CurrentShipIndex].ID;

        if (shipId == "USSGato")
        {
            EventManager.OnFireInput += EventManager_OnFireInput;
            EventManager.OnSpecialClick += EventManager_OnSpecialClick;
            primaryTorpedoFire = true;

            for (int i = 0; i < enableOnPrimaryFire.Length; i++)
            {
                enableOnPrimaryFire[i].SetActive(true);
            }

            // Backdates both fire times by one cooldown so that the first shot after enabling is
            // allowed at once.
            previousHomingFireTime = Time.time - homingMissileCooldown;
            previousTorpedoFireTime = Time.time - torpedoCooldown;
        }
        else
        {
            primaryTorpedoFire = false;
        }
	}

    void EventManager_OnSpecialClick(SpecialType specialType, int fireAmount)
    {
        // The cooldown is checked before the type. For example, after a torpedo at t=10, a click
        // at t=10.5 returns early because 11 > 10.5, and a click at t=11 passes.
        if (!primaryTorpedoFire ||
            previousTorpedoFireTime + torpedoCooldown > Time.time)
        {
            return;
        }

        // Only a single-torpedo click is accepted; any other type or amount leaves the fire time
        // unchanged.
        if (specialType == SpecialType.Torpedo &&
            fireAmount == 1)
        {
            previousTorpedoFireTime = Time.time;
            EventManager.SpecialUsed(SpecialType.Torpedo, 1);
        }
    }
	
    void OnDisable()
    {
        // Fire input is removed only when it was added. The special-click removal below runs every
        // time, because removing a handler that was never added does nothing in C#.
        if (primaryTorpedoFire)
            EventManager.OnFireInput -= EventManager_OnFireInput;
        EventManager.OnSpecialClick -= EventManager_OnSpecialClick;
    }

    void EventManager_OnFireInput()
    {
        // Uses its own timestamp, so missiles and torpedoes cool down independently of each other.
        if (!primaryTorpedoFire ||
            previousHomingFireTime + homingMissileCooldown > Time.time)
        {
            return;
        }

        previousHomingFireTime = Time.time;
        EventManager.SpecialUsed(SpecialType.Missile, 1);
    }
}
