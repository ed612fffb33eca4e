/*
 * A Fireable that aims and fires without commands. Start builds a child trigger sphere whose
 * radius is the current range, with an EnemyDetection component. That component's FireOnEnemy
 * event calls AutomaticFireOnTarget, and the listener is removed and added again as this component
 * is disabled and enabled. Each fire command attacks first and then turns every gun toward the
 * target's world yaw.
 */
using UnityEngine;

public class GroundFireable : Fireable
{
    private EnemyDetection grounder;

    protected override void Start()
    {
        base.Start();
        GameObject enemyDetection = new GameObject();
        enemyDetection.transform.parent = transform;
        enemyDetection.transform.localPosition = Vector3.zero;
        enemyDetection.transform.localEulerAngles = Vector3.zero;
        enemyDetection.layer = LayerMask.NameToLayer("PlayerTriggers");
        enemyDetection.name = "EnemyDetection" + SlotType;

        SphereCollider detection = enemyDetection.AddComponent<SphereCollider>();
        // range is read once here, so SetGunValues must run before Start. Otherwise the radius
        // stays 0 and later range changes do not resize the sphere.
        detection.radius = range;
        detection.isTrigger = true;

        grounder = enemyDetection.AddComponent<EnemyDetection>();
        grounder.FireOnEnemy.AddListener(AutomaticFireOnTarget);
    }

    /// <summary>
    /// Start adds the listener on the first enable, when the detection child does not exist yet.
    /// </summary>
    private void OnEnable()
    {
        if (grounder != null)
        {
            grounder.FireOnEnemy.AddListener(AutomaticFireOnTarget);
        }
    }

    private void OnDisable()
    {
        if (grounder != null)
        {
            grounder.FireOnEnemy.RemoveListener(AutomaticFireOnTarget);
        }
    }

    private void AutomaticFireOnTarget(Transform target)
    {
        if (target != null)
        {
            OnFireCommand(target.position, target);    
        }
    }

    protected override void OnFireCommand(Vector3 targetPosition, Transform target = null, bool noSpread = false)
    {
        // noSpread is not passed on, so ground fire always spreads. The guns turn after the
        // attack, so this shot is gated by the angle from the previous rotation.
        base.OnFireCommand(targetPosition, target);

        float rotation = Quaternion.LookRotation(targetPosition - transform.position).eulerAngles.y;       
        for (int i = 0; i < Guns.Count; i++)
        {   
            Guns[i].Rotate(rotation);
        }
    }
}
