using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Mission end status event have 3 different status (Victory, Fail, Abort)
/// </summary>
public class MissionEndStatusEvent : MonoBehaviour
{
    /// <summary>
    /// Victory event for mission completion.
    /// </summary>
    public UnityEvent OnVictory;
    /// <summary>
    /// Defeat event for mission fail.
    /// </summary>
    public UnityEvent OnDefeat;
    /// <summary>
    /// Abort event for mission abort.
    /// </summary>
    public UnityEvent OnAbort;

    /// <summary>
    /// Register events.
    /// </summary>
    void OnEnable()
    {
        // Handlers are attached only while this object is enabled, so a disabled object ignores
        // mission outcomes.
        MissionEvents.OnMissionComplete += Victory;
        MissionEvents.OnMissionFail += Fail;
        MissionEvents.OnAbort += Abort;
    }

    /// <summary>
    /// Invokes abort event callback.
    /// </summary>
    void Abort()
    {
        // The null check covers an event field that was never assigned; an unassigned callback
        // does nothing.
        if (OnAbort != null)
        {
            OnAbort.Invoke();
        }
    }

    /// <summary>
    /// Invokes fail event callback.
    /// </summary>
    void Fail()
    {
        if (OnDefeat != null)
        {
            OnDefeat.Invoke();
        }
    }

    /// <summary>
    /// Invokes mission complete event callback.
    /// </summary>
    void Victory()
    {
        if (OnVictory != null)
        {
            OnVictory.Invoke();
        }
    }

    /// <summary>
    /// Unregister events.
    /// </summary>
    void OnDisable()
    {
        // This must mirror OnEnable exactly, or the static events keep calling into a disabled or
        // destroyed object.
        MissionEvents.OnMissionComplete -= Victory;
        MissionEvents.OnMissionFail -= Fail;
        MissionEvents.OnAbort -= Abort;
    }
}
