using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A trigger around a weapon: every frame it reports the closest living hostile ship inside it.
/// Enemies are hostile to everyone else and everyone else to enemies.
/// </summary>
public class EnemyDetection : MonoBehaviour
{
    [System.Serializable]
    public class TransformEvent : UnityEvent<Transform> { }

    public TransformEvent FireOnEnemy = new TransformEvent();

    private List<Health> inRange = new List<Health>();

    void OnTriggerEnter(Collider col)
    {
        Health health = col.transform.root.GetComponent<Health>();

        if (health != null && !inRange.Contains(health) && (health.tag == "Enemy") != (transform.root.tag == "Enemy"))
        {
            inRange.Add(health);
        }
    }

    void OnTriggerExit(Collider col)
    {
        inRange.Remove(col.transform.root.GetComponent<Health>());
    }

    void Update()
    {
        inRange.RemoveAll(h => h == null);

        Health closest = null;
        float closestDistance = float.MaxValue;

        for (int i = 0; i < inRange.Count; i++)
        {
            float distance = (inRange[i].transform.position - transform.position).sqrMagnitude;

            if (inRange[i].IsAlive() && distance < closestDistance)
            {
                closest = inRange[i];
                closestDistance = distance;
            }
        }

        if (closest != null)
        {
            FireOnEnemy.Invoke(closest.transform);
        }
    }
}
