/*
 * Holds mission-wide condition data and turns it into live objective condition objects. The
 * constructor only stores the data; Begin builds one condition per entry in list order, chosen by
 * its ConditionType, and then marks the objective active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GlobalMissionObjective : MissionObjective
{
    /// <summary>
    /// The list is kept as given, not copied, so later changes to it are seen by Begin.
    /// </summary>
    public GlobalMissionObjective(List<ObjectiveConditionData> _globalConditions)
    {
        ObjectiveConditionData = _globalConditions;
    }

    public void Begin()
    {
        // Each call replaces the whole array with new condition objects.
        objectiveConditions = new ObjectiveCondition[ObjectiveConditionData.Count];
        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            // A condition type not handled below leaves a null entry at that index.
            switch (ObjectiveConditionData[i].ConditionType)
            {
                case ConditionType.DestroyTargets:
                    objectiveConditions[i] = new DestroyTargetsCondition(ObjectiveConditionData[i].Destructibles, ObjectiveConditionData[i].RequiredTargets, ObjectiveConditionData[i].UseSeperateRequiredTargets, ObjectiveConditionData[i].GroupRequiredTargets);
                    break;
                case ConditionType.ReachDestination:
                    objectiveConditions[i] = new ReachDestinationCondition(ObjectiveConditionData[i].Destination);
                    break;
                case ConditionType.ProtectTargets:
                    objectiveConditions[i] = new ProtectTargetsCondition(ObjectiveConditionData[i].Destructibles, ObjectiveConditionData[i].RequiredTargets);
                    break;
                case ConditionType.TimeLimit:
                    // SuccessOnZero decides, per its name, whether the time running out counts as
                    // success.
                    objectiveConditions[i] = new TimeLimitCondition(ObjectiveConditionData[i].TimeLimit, ObjectiveConditionData[i].SuccessOnZero);
                    break;
            }
        }
        active = true;
    }
}
