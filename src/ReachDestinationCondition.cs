/*
 * Turns a transform into a destination objective by attaching a trigger sphere with a radius of
 * 125 in the "PlayerTriggers" layer. Begin builds the trigger and registers the destination; the
 * first trigger entry raises success and unregisters it. Stop removes the handler, the component
 * and the registration.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class ReachDestinationCondition : ObjectiveCondition
{
    public Transform targetDestination;

    private TriggerObject triggerObject;
    /// <summary>
    /// Radius passed to the trigger, and the same for every destination.
    /// </summary>
    private float triggerRadius = 125;

    public ReachDestinationCondition(Transform _targetDestination)
    {
        targetDestination = _targetDestination;
    }

    public override void Begin()
    {
        // Each Begin adds a new TriggerObject; Stop removes it again.
        triggerObject = targetDestination.gameObject.AddComponent<TriggerObject>();
        // The trigger is put on the "PlayerTriggers" layer, so it can react only to what that
        // layer is set to collide with.
        triggerObject.SetLayer(LayerMask.NameToLayer("PlayerTriggers"));
        triggerObject.SetRadius(triggerRadius);
        triggerObject.OnTriggerEnterEvent += DestinationReached;

        EventManager.RegisterDestination(targetDestination);
        base.Begin();
    }
    public override void Stop()
    {
        triggerObject.OnTriggerEnterEvent -= DestinationReached;
        Object.Destroy(triggerObject);
        EventManager.UnregisterDestination(targetDestination);
        base.Stop();
    }

    /// <summary>
    /// The handler detaches itself first, so repeated entries raise success only once.
    /// </summary>
    void DestinationReached()
    {
        triggerObject.OnTriggerEnterEvent -= DestinationReached;
        if (GlobalConditionSuccess != null) GlobalConditionSuccess();
        if (ConditionSuccess != null) ConditionSuccess();

        // Unregistration happens here and again in Stop, so the destination is unregistered twice
        // when Stop follows success.
        EventManager.UnregisterDestination(targetDestination);
    }

    public override List<string> GetPrefixes()
    {
        return new List<string>() { ScriptLocalization.Get("Objectives/Reach Destination Objective") };
    }

    public override List<string> GetSuffix()
    {
        return new List<string>() { string.Empty };
    }
}
