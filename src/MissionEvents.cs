/// <summary>
/// Static event hub for missions. Each static method raises its matching event only when at least
/// one handler is attached, so calls with no listeners do nothing. Mission raises begin, objective
/// and end events here and listens for external fail and complete. ShootingTutorial and
/// MissionSkipper drive it from outside.
/// </summary>
public class MissionEvents
{
    /// <summary>
    /// Parameterless signature shared by most of the mission events.
    /// </summary>
    public delegate void Event();
    public delegate void GenericDelegate<T>(T item);
    public delegate void GenericDoubleDelegate<T, Y>(T item1, Y item2);
    public delegate T ReturnDelegate<T>(T item);

    public static event Event OnMissionComplete;
    public static event Event OnObjectiveComplete;
    public static event Event OnMissionFail;
    public static event Event OnMissionBegin;
    public static event Event OnNewObjectiveBegin;
    public static event Event OnExternalFailMission;
    public static event Event OnExternalCompleteMission;
    public static event Event OnSkipMission;
    /// <summary>
    /// Carries the MissionData that Mission.Start builds, with text and rewards already resolved.
    /// </summary>
    public static event GenericDelegate<Mission.MissionData> OnRegisterMissionData;
    public static event Event OnAbort;
    /// <summary>
    /// Static, so the value persists across missions until some other code clears it.
    /// </summary>
    public static bool Skipped = false;
    public static event Event OnClearEnableGameObjectsCondition;

    public static void AbortMission()
    {
        if (OnAbort != null)
        {
            OnAbort();
        }
    }

    public static void MissionComplete()
    {
        if (OnMissionComplete != null)
        {
            OnMissionComplete();
        }
    }

    public static void ObjectiveComplete()
    {
        if (OnObjectiveComplete != null)
        {
            OnObjectiveComplete();
        }
    }

    public static void MissionFail()
    {
        if (OnMissionFail != null)
        {
            OnMissionFail();
        }
    }

    public static void MissionBegin()
    {
        if (OnMissionBegin != null)
        {
            OnMissionBegin();
        }
    }

    public static void NewObjectiveBegin()
    {
        if (OnNewObjectiveBegin != null)
        {
            OnNewObjectiveBegin();
        }
    }

    public static void ExternalFailMission()
    {
        if (OnExternalFailMission != null)
        {
            OnExternalFailMission();
        }
    }

    /// <summary>
    /// Only reaches a Mission while its OnEnable subscription is live. That mission then completes
    /// its remaining objectives one by one.
    /// </summary>
    public static void ExternalCompleteMission()
    {
        if (OnExternalCompleteMission != null)
        {
            OnExternalCompleteMission();
        }
    }

    /// <summary>
    /// Raises mission complete straight away instead of going through the objectives, and sets
    /// Skipped only when something is listening; Skipped is never reset here.
    /// </summary>
    public static void SkipMission()
    {
        if (OnMissionComplete != null)
        {
            UnityEngine.Debug.Log("Skipping mission");
            Skipped = true;
            OnMissionComplete();
        }
    }

    public static void RegisterMissionData(Mission.MissionData missionData)
    {
        if (OnRegisterMissionData != null)
        {
            OnRegisterMissionData(missionData);
        }
    }

    public static void ClearEnableGameObjectsCondition()
    {
        if (OnClearEnableGameObjectsCondition != null)
        {
            OnClearEnableGameObjectsCondition();
        }
    }
}
