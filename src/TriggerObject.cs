/*
 * Makes the object's collider a trigger, adding a SphereCollider when none exists, and tracks what
 * is inside it. Enter adds an entry holding the collider's transform, root and parent Health; exit
 * removes the matching entry. Update also drops entries whose transform was destroyed or whose
 * Health is no longer alive. Each removal raises the exit events, and when the list empties,
 * IsEmpty is set and OnTriggerEmptyEvent fires. The transform events report the root of the
 * entering or leaving object.
 */
using UnityEngine;

public class TriggerObject : MonoBehaviour
{
    /// <summary>
    /// The root is cached on enter so an exit event can still report it after the transform has
    /// been destroyed.
    /// </summary>
    private class CollisionData
    {
        public readonly Transform Transform;
        public readonly Transform Root;
        public readonly Health Health;

        public CollisionData(Transform transform, Health health)
        {
            Transform = transform;
            Root = transform.root;
            Health = health;
        }
    }

    private enum TriggerType
    {
        SphereCollider,
        BoxCollider,
        OtherCollider
    }

    private Collider trigger;
    public System.Action OnTriggerEnterEvent;
    public System.Action OnTriggerExitEvent;
    public System.Action OnTriggerEmptyEvent;
    public System.Action<Transform> OnTransformEnterEvent;
    public System.Action<Transform> OnTransformExitEvent;
    private TriggerType triggerType;
    private System.Collections.Generic.List<CollisionData> collisions = new System.Collections.Generic.List<CollisionData>(0);
    /// <summary>
    /// Public flag: set false on any enter and true once the tracked list is empty.
    /// </summary>
    public bool IsEmpty = true;
    private void Awake()
    {
        trigger = GetComponent<Collider>();
        if (trigger != null)
        {
            if (trigger is BoxCollider)
            {
                triggerType = TriggerType.BoxCollider;
            }
            else if (trigger is SphereCollider)
            {
                triggerType = TriggerType.SphereCollider;
            }
            else
            {
                triggerType = TriggerType.OtherCollider;
            }
        }
        else
        {
            // With no collider present, a sphere trigger is added so the component still detects
            // overlaps.
            trigger = gameObject.AddComponent<SphereCollider>();
            triggerType = TriggerType.SphereCollider;
        }
        trigger.isTrigger = true;
    }

    public void SetLayer(int triggerLayer)
    {
        gameObject.layer = triggerLayer;
    }

    /// <summary>
    /// The cast works only when the trigger is a SphereCollider; for other types the error is
    /// logged before the cast.
    /// </summary>
    public void SetRadius(float radius)
    {
        if (triggerType != TriggerType.SphereCollider)
        {
            Debug.LogError("Attempting to modify radius of a collider that is not of type SphereCollider");
        }

        ((SphereCollider)trigger).radius = radius;
    }

    private void OnTriggerEnter(Collider col)
    {
        // Each enter adds its own entry, so a transform that enters twice without exiting is
        // tracked twice. Health is looked up on the collider or its parents and may be null.
        collisions.Add(new CollisionData(col.transform, col.gameObject.GetComponentInParent<Health>()));
        IsEmpty = false;
        if (OnTriggerEnterEvent != null)
        {
            OnTriggerEnterEvent.Invoke();
        }
        if (OnTransformEnterEvent != null)
        {
            OnTransformEnterEvent.Invoke(col.transform.root);
        }
    }

    private void OnTriggerExit(Collider col)
    {
        // Removes only the first entry for this transform.
        for (int index = 0; index < collisions.Count; index++)
        {
            if (col.transform == collisions[index].Transform)
            {
                collisions.RemoveAt(index);
                break;
            }
        }
        if (OnTriggerExitEvent != null)
        {
            OnTriggerExitEvent.Invoke();
        }
        if (OnTransformExitEvent != null)
        {
            OnTransformExitEvent.Invoke(col.transform.root);
        }
        if (collisions.Count == 0)
        {
            IsEmpty = true;
            if (OnTriggerEmptyEvent != null)
            {
                OnTriggerEmptyEvent.Invoke();
            }
        }
    }
    private void Update()
    {
        // Skips the scan while nothing is tracked.
        if (IsEmpty)
        {
            return;
        }

        // Walks backwards so RemoveAt does not skip the next entry; the exit events fire once per
        // dropped entry, the transform one with the root given on enter.
        for (int i = collisions.Count - 1; i >= 0; i--)
        {
            // Entries with no Health are kept until their transform is destroyed or they exit.
            if (collisions[i].Transform == null || (collisions[i].Health != null && !collisions[i].Health.IsAlive()))
            {
                Transform root = collisions[i].Root;
                collisions.RemoveAt(i);
                if (OnTriggerExitEvent != null)
                {
                    OnTriggerExitEvent.Invoke();
                }
                if (OnTransformExitEvent != null)
                {
                    OnTransformExitEvent.Invoke(root);
                }
            }
        }

        if (collisions.Count == 0)
        {
            IsEmpty = true;
            if (OnTriggerEmptyEvent != null)
            {
                OnTriggerEmptyEvent.Invoke();
            }
        }
    }
}
