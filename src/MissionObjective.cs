/*
 * Holds one step of a mission. Begin turns its condition data into live ObjectiveCondition
 * instances, scaling DestroyTargets counts by difficulty and wrapping shared global conditions for
 * SubscribeToGlobal. The owning Mission calls Begin, calls UpdateObjective every frame, and
 * listens to ObjectiveSuccess and ObjectiveFail. The first condition to report success or failure
 * stops every condition and raises the matching action, so the objective ends on whichever
 * condition reports first.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class MissionObjective
{
    /// <summary>
    /// Built anew in each Begin, one slot per data entry. A slot stays null when the condition type
    /// matches no case.
    /// </summary>
    public ObjectiveCondition[] objectiveConditions { get; protected set; }
    public string ObjectiveDescription;
    [SerializeField]
    public List<ObjectiveConditionData> ObjectiveConditionData;
    public System.Action ObjectiveSuccess;
    public System.Action ObjectiveFail;
    /// <summary>
    /// Set only when at least one condition was built, so an objective with no usable conditions
    /// never updates.
    /// </summary>
    protected bool active = false;
    /// <summary>
    /// Counts the conditions that are complete; null slots are skipped.
    /// </summary>
    public int ObjectiveConditionCompleteCount()
    {
        int count = 0;
        for (int index = 0; index < objectiveConditions.Length; index++)
        {
            if (objectiveConditions[index] != null && objectiveConditions[index].Complete)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Example: with difficulty 2 the multiplier is 1 + 0.25 × 2 = 1.5, so 4 required targets
    /// become 6. The uint cast truncates, so 3 × 1.25 = 3.75 becomes 3.
    /// </summary>
    public void Begin(ref GlobalMissionObjective globalObjective)
    {
        objectiveConditions = new ObjectiveCondition[ObjectiveConditionData.Count];
        float extraTargetsOnHighDifficulty = 1f;
        // Falls back to a multiplier of 1 when no LoadInScenes instance exists or the difficulty
        // is 0.
        if (LoadInScenes.Instance != null && LoadInScenes.Instance.Difficulty > 0)
        {
            extraTargetsOnHighDifficulty += 0.25f * LoadInScenes.Instance.Difficulty;
        }

        for (int index = 0; index < ObjectiveConditionData.Count; index++)
        {
            bool alreadyComplete = false;
            switch (ObjectiveConditionData[index].ConditionType)
            {
                case ConditionType.DestroyTargets:
                    objectiveConditions[index] = new DestroyTargetsCondition(ObjectiveConditionData[index].Destructibles,
                        (uint)(ObjectiveConditionData[index].RequiredTargets * extraTargetsOnHighDifficulty),
                        ObjectiveConditionData[index].UseSeperateRequiredTargets,
                        ObjectiveConditionData[index].GroupRequiredTargets);
                    break;
                case ConditionType.ReachDestination:
                    objectiveConditions[index] = new ReachDestinationCondition(ObjectiveConditionData[index].Destination);
                    break;
                case ConditionType.ProtectTargets:
                    objectiveConditions[index] = new ProtectTargetsCondition(ObjectiveConditionData[index].Destructibles, ObjectiveConditionData[index].RequiredTargets);
                    break;
                case ConditionType.TimeLimit:
                    objectiveConditions[index] = new TimeLimitCondition(ObjectiveConditionData[index].TimeLimit, ObjectiveConditionData[index].SuccessOnZero);
                    break;
                case ConditionType.EnableGameObjects:
                    objectiveConditions[index] = new EnableGameObjectsCondition(ObjectiveConditionData[index].EnableGameObjects, ObjectiveConditionData[index].ObjectiveDescriptionKey);
                    break;
                case ConditionType.SubscribeToGlobal:
                    {
                        // A negative index means no global condition was chosen and throws. An
                        // index past the global array is not checked here.
                        int globalIndex = ObjectiveConditionData[index].GlobalIndex;
                        if (globalIndex >= 0)
                        {
                            // Completion is read before the shared condition is begun, so a global
                            // condition that already finished is still counted.
                            alreadyComplete = globalObjective.objectiveConditions[globalIndex].Complete;
                            if (!globalObjective.objectiveConditions[globalIndex].Active)
                            {
                                globalObjective.objectiveConditions[globalIndex].Begin();
                            }
                            objectiveConditions[index] = new GlobalCondition(globalObjective.objectiveConditions[globalIndex]);
                        }
                        else
                        {
                            throw new System.Exception("No Global Objective Condition selected!");
                        }
                    }
                    break;
            }

            // Handlers are attached before Begin and before the already-complete check, so any
            // success raised there reaches OnConditionSuccess.
            if (objectiveConditions[index] != null)
            {
                objectiveConditions[index].ConditionSuccess += OnConditionSuccess;
                objectiveConditions[index].ConditionFail += OnConditionFail;
                objectiveConditions[index].Begin();
                active = true;
                if (alreadyComplete)
                {
                    // Completes the whole objective during Begin, because one success ends the
                    // objective.
                    objectiveConditions[index].ConditionSuccess();
                }
            }
        }
        // Raised once per Begin, after every condition has been built and started.
        MissionEvents.NewObjectiveBegin();
    }

    public void UpdateObjective()
    {
        if (active)
        {
            for (int conditionIndex = 0; conditionIndex < objectiveConditions.Length; conditionIndex++)
            {
                if (objectiveConditions[conditionIndex] != null)
                {
                    objectiveConditions[conditionIndex].UpdateCondition();
                }
            }
        }

    }

    protected void OnConditionSuccess()
    {
        // The loop runs to ObjectiveConditionData.Count, which matches the array length only while
        // the data list is unchanged after Begin.
        for (int index = 0; index < ObjectiveConditionData.Count; index++)
        {
            if (objectiveConditions[index] != null)
            {
                objectiveConditions[index].ConditionSuccess -= OnConditionSuccess;
                objectiveConditions[index].ConditionFail -= OnConditionFail;
                // Stops every condition, not just the one that succeeded, and detaches from each,
                // so no further events arrive from this objective.
                objectiveConditions[index].Stop();
            }
        }
        if (ObjectiveSuccess != null)
        {
            ObjectiveSuccess();
        }
    }

    /// <summary>
    /// Ends the objective the same way as success but raises ObjectiveFail; the Mission then fails
    /// as a whole.
    /// </summary>
    protected void OnConditionFail()
    {
        for (int index = 0; index < ObjectiveConditionData.Count; index++)
        {
            if (objectiveConditions[index] != null)
            {
                objectiveConditions[index].ConditionSuccess -= OnConditionSuccess;
                objectiveConditions[index].ConditionFail -= OnConditionFail;
                objectiveConditions[index].Stop();
            }
        }
        if (ObjectiveFail != null)
        {
            ObjectiveFail();
        }
    }
}
