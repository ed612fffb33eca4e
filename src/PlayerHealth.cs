/*
 * Player health that reports its fraction of StartHealth through EventManager on each change and
 * announces the player's death. A Repair special, received while enabled, restores full health. If
 * the player had died, the child death effects are reset first.
 */
using UnityEngine;

public class PlayerHealth : Health 
{
    private void OnEnable() 
    {   
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
    }

    private void EventManager_OnSpecialUsed(SpecialType special, int amount)
    {
        if (special != SpecialType.Repair)
        {
            return;
        }

        if (hasDied)
        {
            GetComponentInChildren<PlayDeathFX>().ResetFX();
        }

        RecoverHealth(StartHealth);
    }

	public override void ResetHealth()
    {      
		base.ResetHealth();
    }

	protected override void OnHealthChanged ()
	{
		EventManager.PlayerHealthChanged(currentHealth/StartHealth);
	}

    protected override void Death() 
    {
        base.Death();

        EventManager.PlayerKilled();
    }
}
