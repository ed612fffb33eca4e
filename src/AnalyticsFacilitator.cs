/*
 * Sends analytics events through AnalyticsManager from public methods that can be wired to
 * inspector events. The mission events read the current mission and difficulty from
 * LoadInScenes.Instance, and nothing is sent when that instance is absent. The power-up events
 * send fixed strings, and OnPowerUpEvent routes a SpecialType to the matching one.
 * SendCurrentScenes reports every loaded scene that is not on the ignore list.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;
using WelbeVel.Analytics;

//Helper class that is designed to be hooked into Inspector elements for easy assigning
public class AnalyticsFacilitator : MonoBehaviour
{
    /// <summary>
    /// Scene names that SendCurrentScenes skips, compared by exact, case-sensitive match.
    /// </summary>
    private static readonly string[] ignoreScenes = { "StartUpScene", "GUI", "Essentials", "VictoryAnimation", "DefeatAnimation" };

    public void SendDeathEvent()
    {
        // Without the LoadInScenes instance the event is dropped silently.
        if (LoadInScenes.Instance != null)
        {

            string difficulty = string.Empty;
            // A difficulty of zero or below adds no suffix. For example, mission 3 at difficulty 2
            // gives "Mission 3 At Difficulty: 2", while difficulty 0 gives "Mission 3".
            if (LoadInScenes.Instance.Difficulty > 0)
            {
                difficulty = " At Difficulty: " + LoadInScenes.Instance.Difficulty.ToString();
            }
            AnalyticsManager.CreateEvent("Death at mission", "Mission " + LoadInScenes.Instance.CurrentMission.ToString() + difficulty);
        }
    }

    public void SendVictoryEvent()
    {
        if (LoadInScenes.Instance != null)
        {

            string difficulty = string.Empty;
            if (LoadInScenes.Instance.Difficulty > 0)
            {
                difficulty = " At Difficulty: " + LoadInScenes.Instance.Difficulty.ToString();
            }

            AnalyticsManager.CreateEvent("Victory at mission", "Mission " + LoadInScenes.Instance.CurrentMission.ToString() + difficulty);
        }
    }

    public void SendMissionPlayEvent()
    {
        if (LoadInScenes.Instance != null)
        {
            // Unlike death and victory, this event carries no difficulty.
            AnalyticsManager.CreateEvent("Played Mission", "Mission " + LoadInScenes.Instance.CurrentMission.ToString());
        }
    }

    public void SendAbortEvent()
    {
        if (LoadInScenes.Instance != null)
        {
            AnalyticsManager.CreateEvent("Aborted at mission", "Mission " + LoadInScenes.Instance.CurrentMission.ToString());
        }
    }

    public void SendTorpedoEvent()
    {
        AnalyticsManager.CreateEvent("Powerups", "Torpedo Missile");
    }

    public void SendHealthPacksEvent()
    {
        AnalyticsManager.CreateEvent("Powerups", "Health Packs");
    }

    public void SendAirRaidEvent()
    {
        AnalyticsManager.CreateEvent("Powerups", "Air raid");
    }

    public void CreateScreen(string name)
    {
        AnalyticsManager.CreateScreen(name);
    }

    public void OnPowerUpEvent(SpecialType t)
    {
        // Any other SpecialType sends nothing.
        switch (t)
        {
            case SpecialType.Airstrike:
                SendAirRaidEvent();
                break;
            case SpecialType.Repair:
                SendHealthPacksEvent();
                break;
            case SpecialType.Torpedo:
                SendTorpedoEvent();
                break;
        }
    }

    public void SendCurrentScenes()
    {
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            var s = SceneManager.GetSceneAt(i);
            // Only scenes that report isLoaded are counted, and any others are skipped.
            if (s.isLoaded)
            {
                if (!ignoreScenes.Contains(s.name))
                {
                    // One event per remaining scene, labelled with the scene name.
                    AnalyticsManager.CreateEvent("Campaign/Mission Played", s.name);
                }
            }
        }
    }
}
