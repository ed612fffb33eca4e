/*
 * Static relay: each method raises its matching event with the value it receives, and does nothing
 * when no handler is subscribed.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class LoadInScenesEvents : MonoBehaviour
{
    //These events are used to set the level and load the scenes
    public static event GenericDelegate<int> SetCampaign;
    public static event GenericDelegate<int> SetMission;
    public static event GenericDelegate<SharedInt> SetDifficulty;
    public delegate void GenericDelegate<T>(T item);
    /// <summary>
    /// The value goes out unchanged; any index offset is left to the handler.
    /// </summary>
    public static void Campain(int value)
    {
        if (SetCampaign != null)
        { SetCampaign(value); }
    }
    public static void Mission(int value)
    {
        if (SetMission != null)
        { SetMission(value); }
    }
    public static void Difficulty(int value)
    {
        // The int is cast to Behavior Designer's SharedInt before the event is raised.
        if (SetDifficulty != null)
        { SetDifficulty((SharedInt)value); }
    }

    public delegate void Event();
    public static event Event loadNextMission;
    public static void NextMission()
    {
        if (loadNextMission != null)
        { loadNextMission(); }
    }

    public static event Event restartMission;
    public static void RestartLevel()
    {
        if (restartMission != null)
        { restartMission(); }
    }
}
