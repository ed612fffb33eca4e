using UnityEngine;

/// <summary>
/// A dropped pickup: when the player's ship reaches it, specials go to the account's stock, a
/// repair heals Value as a share of full health, and it is reported through EventManager.Pickup
/// (gold, cash and speed are handled by their listeners); then the pickup is gone.
/// </summary>
public class Pickup : MonoBehaviour
{
    public PickupType Type;
    public float Value = 1;

    void OnTriggerEnter(Collider col)
    {
        Transform player = col.transform.root;

        if (player.tag != "Player")
        {
            return;
        }

        switch (Type)
        {
            case PickupType.Airstrike:
                AddSpecial(SpecialType.Airstrike);
                break;
            case PickupType.Torpedo:
                AddSpecial(SpecialType.Torpedo);
                break;
            case PickupType.Repair:
                Health health = player.GetComponent<Health>();
                health.RecoverHealth(health.StartHealth * Value);
                break;
        }

        // Reported after the stock has the special, so that its listeners see the new amount.
        EventManager.Pickup(Type, Value);
        Destroy(gameObject);
    }

    void AddSpecial(SpecialType type)
    {
        Account.Instance.SpecialPowerAmounts[type] += (int)Value;
        Account.Instance.AccountChanged();
        Account.Instance.Save();
    }
}
