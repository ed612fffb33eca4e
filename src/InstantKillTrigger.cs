/*
 * Applies the airstrike special damage, fetched once in Start, to any collider whose root carries
 * a Health.
 */
using UnityEngine;

public class InstantKillTrigger : MonoBehaviour {

    float damage;

    void Start() {
        damage = EventManager.RequestSpecialDamage(SpecialType.Airstrike); 
    }

    void OnTriggerEnter(Collider col) {
        var health = col.transform.root.GetComponent<Health>();
        if (health != null) {
            health.Damage(damage);
        }
    }
}
