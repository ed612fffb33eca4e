using UnityEngine;

/// <summary>
/// A dropped pickup: when the player's ship reaches it, it is reported through EventManager.Pickup
/// (gold, cash and speed are handled by their listeners), specials go to the account's stock, a
/// repair heals Value as a share of full health; then the pickup is gone.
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

        EventManager.Pickup(Type, Value);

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

        Destroy(gameObject);
    }

    void AddSpecial(SpecialType type)
    {
        Account.Instance.SpecialPowerAmounts[type] += (int)Value;
        Account.Instance.AccountChanged();
        Account.Instance.Save();
    }
}
