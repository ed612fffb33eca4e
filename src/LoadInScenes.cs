/*
 * Builds and swaps the Unity scene sets for campaign missions, DLC missions, endless mode and the
 * menu, driven by EventManager events it subscribes to while enabled. Selection events store the
 * campaign, mission and difficulty; load events first unload the scenes named from the current
 * values, then request a new set through SceneManager.LoadSceneAsync. Each set of requests goes
 * into the shared asyncOperators list, which ProcessSceneLoading polls behind a loading screen
 * until all are done, then raises OnDoneHandler. LevelManager reads CurrentMission,
 * CurrentCampaign and Difficulty from this singleton when a mission completes.
 */
using UnityEngine;
using System.Collections;
using WelbeVel;
using UnityEngine.SceneManagement;
using WelbeVel.LoadingScreen;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class LoadInScenes : WelbeVel.Singleton<LoadInScenes>
{
    /// <summary>
    /// Raised after every finished set of loads, including endless and menu loads, once the loading
    /// screen has been handled.
    /// </summary>
    public static event Action OnDoneHandler;

    [HideInInspector]
    public int CurrentMission { get; protected set; }

    public string selectedCampaign;

    [HideInInspector]
    public int CurrentCampaign { get; protected set; }

    public string selectedMission;

    [HideInInspector]
    public int Difficulty;

    public bool ShowMissionScreen;

    /// <summary>
    /// With ads allowed, true makes the load end with an ad; any load that skips the ad sets it
    /// back to true, so a false value lasts for one load.
    /// </summary>
    public bool ShowAdvertisement = true;

    /// <summary>
    /// Shared by every load method and ProcessSceneLoading; each method clears it first, so
    /// operations from an earlier, still running load are no longer waited on.
    /// </summary>
    private List<AsyncOperation> asyncOperators = new List<AsyncOperation>();

    protected override void Awake()
    {
        base.Awake();

        // Mission 1 of campaign 1 until a selection event arrives.
        CurrentMission = 1;
        CurrentCampaign = 1;
    }

    void OnEnable()
    {
        EventManager.OnSetCampaign += EventManager_SetCampaign;
        EventManager.OnSetDifficulty += EventManager_SetDifficulty;
        EventManager.OnSetMission += EventManager_SetMission;
        EventManager.OnLoadNextMission += EventManager_LoadNextMission;
        EventManager.OnRestartMission += EventManager_RestartMission;
        EventManager.OnLoadMenu += EventManager_LoadMenu;
        EventManager.OnRestartEndless += EventManager_RestartEndless;
    }

    void OnDisable()
    {
        EventManager.OnSetCampaign -= EventManager_SetCampaign;
        EventManager.OnSetDifficulty -= EventManager_SetDifficulty;
        EventManager.OnSetMission -= EventManager_SetMission;
        EventManager.OnLoadNextMission -= EventManager_LoadNextMission;
        EventManager.OnRestartMission -= EventManager_RestartMission;
        EventManager.OnLoadMenu -= EventManager_LoadMenu;
        EventManager.OnRestartEndless -= EventManager_RestartEndless;
    }

    void EventManager_SetCampaign(int item)
    {
        // Menu items are zero-based and campaigns one-based: item 0 gives campaign 1.
        CurrentCampaign = item + 1;
    }

    void EventManager_SetMission(int item)
    {
        // Taken as sent, with no offset and without updating CurrentCampaign.
        CurrentMission = item;
    }

    void EventManager_SetDifficulty(BehaviorDesigner.Runtime.SharedInt item)
    {
        // The difficulty goes both to the Behavior Designer global DifficultyLevel and to the
        // Difficulty field.
        BehaviorDesigner.Runtime.GlobalVariables.Instance.SetVariable("DifficultyLevel", item);
        Difficulty = item.Value;
    }

    // Use this for initialization
    public void StartScenes()
    {
        LoadScenes();
    }

    /// <summary>
    /// Unloads the base scenes.
    /// </summary>
    void UnloadBaseScenes()
    {
        //Unload the base level
        if (SceneManager.GetSceneByName("Essentials").isLoaded)
        {
            // Each unload is guarded by isLoaded, and unloads are not added to asyncOperators, so
            // the loading screen waits only for loads.
            SceneManager.UnloadSceneAsync("Essentials");
        }

        //Unload the animation scenes
        if (SceneManager.GetSceneByName("VictoryAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("VictoryAnimation");
        }
        if (SceneManager.GetSceneByName("DefeatAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("DefeatAnimation");
        }
        if (SceneManager.GetSceneByName("EndlessClearAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessClearAnimation");
        }
        if (SceneManager.GetSceneByName("EndlessFailAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessFailAnimation");
        }
    }

    /// <summary>
    /// Unloads the mission scenes.
    /// </summary>
    /// <param name="mission">Mission.</param>
    /// <param name="campaign">Campaign.</param>
    void UnloadMissionScenes(int mission, int campaign)
    {
        // The DLC's mission scenes carry the "Oilrig" prefix and never the faction suffix.
        string levelLoadId = (LevelManager.IsPlayingDLC ? "Oilrig" : string.Empty) + "Mission" + mission;
        string campaignLevelLoadId = "Campaign" + campaign;
        // Same suffix rule as LoadScenes: with faction 1, mission 5 unloads Mission5_Japan while
        // mission 2 unloads Mission2.
        string japaneseAddition = LevelManager.IsPlayingDLC || WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 0 || mission < 4 ? string.Empty : "_Japan";
        

        // A negative mission or campaign number skips that unload.
        if (mission >= 0)
        {
            //Unload the level
            if (SceneManager.GetSceneByName(levelLoadId + japaneseAddition).isLoaded)
            {
                SceneManager.UnloadSceneAsync(levelLoadId + japaneseAddition);
            }
        }

        if (campaign >= 0)
        {
            //Unload the campaign level
            if (SceneManager.GetSceneByName(campaignLevelLoadId).isLoaded)
            {
                SceneManager.UnloadSceneAsync(campaignLevelLoadId);
            }
        }
    }

    void UnloadEndless()
    {
        // Endless mode runs on Campaign4 plus Endless, so both are unloaded together.
        if(SceneManager.GetSceneByName("Campaign4").isLoaded)
        {
            SceneManager.UnloadSceneAsync("Campaign4");
        }
        if(SceneManager.GetSceneByName("Endless").isLoaded)
        {
            SceneManager.UnloadSceneAsync("Endless");
        }
    } 

    public void LoadEndless()
    {
        // Stops every running tween before the scenes holding tweened objects are replaced.
        DOTween.KillAll();
        asyncOperators.Clear();

        // Campaign4 loads in Single mode first, replacing the loaded scenes, and the four additive
        // scenes join it.
        asyncOperators.Add(SceneManager.LoadSceneAsync("Campaign4", LoadSceneMode.Single));
        asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessClearAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessFailAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("Endless", LoadSceneMode.Additive));

        StartCoroutine(ProcessSceneLoading());
    }

    public void ReloadAnimationScenes()
    {
        // Only the two endless result animations are reloaded; Campaign4 and Endless stay, though
        // the loading screen still shows.
        asyncOperators.Clear();
        if (SceneManager.GetSceneByName("EndlessClearAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessClearAnimation");
        }
        if (SceneManager.GetSceneByName("EndlessFailAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessFailAnimation");
        }
        asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessClearAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessFailAnimation", LoadSceneMode.Additive));

        StartCoroutine(ProcessSceneLoading());
    }

    /// <summary>
    /// Loads the scenes.
    /// </summary>
    void LoadScenes()
    {
        //Stop animating objects
        DOTween.KillAll();
        asyncOperators.Clear();

        Debug.Log("Current mission is: " + CurrentMission);
        Debug.Log("Current campaign is: " + CurrentCampaign);

        // Faction 0 and missions 1–3 use the base name; faction 1 from mission 4 on adds _Japan,
        // e.g. Mission7_Japan.
        string japaneseAddition = WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 0 || CurrentMission < 4 ? string.Empty : "_Japan";

        // DLC play drops the suffix in every case and adds the Oilrig prefix instead, e.g.
        // OilrigMission2.
        japaneseAddition = LevelManager.IsPlayingDLC ? string.Empty : japaneseAddition;

        string DLCMissionPrefix = LevelManager.IsPlayingDLC ? "Oilrig" : string.Empty;       

        //Load the new scene
        asyncOperators.Add(SceneManager.LoadSceneAsync("Campaign" + CurrentCampaign, LoadSceneMode.Single));
        // These additive loads join the Campaign scene requested in Single mode just above.
        asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync(DLCMissionPrefix + "Mission" + CurrentMission + japaneseAddition, LoadSceneMode.Additive));

        StartCoroutine(ProcessSceneLoading());
    }

    void EventManager_LoadNextMission()
    {
        // The DLC ends after its fifth mission, so continuing from mission 5 or later returns to
        // the menu.
        if (LevelManager.IsPlayingDLC && CurrentMission >= 5)
        {
            EventManager_LoadMenu();
            return;
        }

        // Unloading runs before CurrentMission changes because the scene names come from the old
        // mission and campaign.
        UnloadBaseScenes();
        UnloadEndless();
        UnloadMissionScenes(CurrentMission, CurrentCampaign);

        //Set the next mission
        CurrentMission += 1;

        //Get the campaign from the current mission
        CurrentCampaign = GetCampaign(CurrentMission);

        // Loads the next set, e.g. finishing mission 8 gives mission 9 in campaign 3.
        LoadScenes();
    }

    int GetCampaign(int mission)
    {
        // DLC missions all map to campaign 6, whatever their number.
        if (LevelManager.IsPlayingDLC) return 6;
        // The bounds match LevelManager.GetCampaignLevels: campaigns start at missions 1, 4, 9, 14
        // and 19.
        if (mission < 4) { return 1; }
        if (mission < 9) { return 2; }
        if (mission < 14) { return 3; }
        if (mission < 19) { return 4; }

        return 5;
    }    

    IEnumerator ProcessSceneLoading()
    {
        WelbeVel.Singleton<LoadingScreen>.Instance.ShowLoadingScreen();

        // Polls once per frame until every tracked operation is done; walking from the end keeps
        // RemoveAt from shifting entries not yet checked.
        while (asyncOperators.Count > 0)
        {
            int i = asyncOperators.Count - 1;
            while (i >= 0)
            {
                if (asyncOperators[i].isDone)
                {
                    asyncOperators.RemoveAt(i);
                }
                --i;
            }

            yield return null;
        }
        // With ads allowed and requested, LoadFake takes over the loading screen with an ad;
        // otherwise the screen is hidden at once.
        if(WelbeVel.Singleton<Account>.Instance.CanShowAd && ShowAdvertisement)
            WelbeVel.Singleton<LoadingScreen>.Instance.LoadFake(showAd: true);
        else
        {
            WelbeVel.Singleton<LoadingScreen>.Instance.HideLoadingScreen();
            ShowAdvertisement = true; //Reset
        }

        if (OnDoneHandler != null)
        {
            OnDoneHandler();
        }
    }

    void EventManager_RestartMission()
    {
        UnloadBaseScenes();
        UnloadEndless();
        // A restart unloads and reloads the same mission and campaign numbers.
        UnloadMissionScenes(CurrentMission, CurrentCampaign);

        LoadScenes();
    }

    void EventManager_RestartEndless()
    {
        UnloadBaseScenes();
        UnloadEndless();

        LoadEndless();
    }

    void EventManager_LoadMenu()
    {
        UnloadBaseScenes();
        UnloadMissionScenes(CurrentMission, CurrentCampaign);
        UnloadEndless();
        asyncOperators.Clear();

        // The parameterless overload uses Single mode, so GUI replaces whatever is still loaded.
        asyncOperators.Add(SceneManager.LoadSceneAsync("GUI"));

        StartCoroutine(ProcessSceneLoading());
    }
}
