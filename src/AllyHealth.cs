using UnityEngine;

/// <summary>
/// An ally's health: its loss is reported, then the ship stops and sinks.
/// </summary>
public class AllyHealth : Health
{
    protected override void Death()
    {
        base.Death();

        EventManager.AllyKilled(transform);

        CharacterShip characterShip = GetComponent<CharacterShip>();
        if (characterShip != null)
        {
            characterShip.enabled = false;
        }

        Fireable[] fireables = GetComponents<Fireable>();
        for (int i = 0; i < fireables.Length; i++)
        {
            fireables[i].enabled = false;
        }

        Death death = GetComponent<Death>();
        if (death != null)
        {
            death.DoDeath(null);
        }
    }
}
