using UnityEngine;
using WelbeVel;
using System.Collections.Generic;
using WelbeVel.Serialize;

/* This class is used to determine the unlocked levels */

[System.Serializable]
public class Unlocked
{
    public bool Easy;
    public bool Normal;
    public bool Hard;
}

public class LevelManager : MonoBehaviour
{
    //The current level
    private int currentLevel = 1;

    public int CurrentLevel { get { return currentLevel; } }

    //How many missions does the player have unlocked?
    private int unlockedLevels;
    /// <summary>
    /// The getter picks the count for the active faction: index 0 uses the main count, any other
    /// index the Japanese count.
    /// </summary>
    public int UnlockedLevels { get { return WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 0 ? unlockedLevels : unlockedLevelsJapanese; } }
    private int unlockedLevelsJapanese;

    //The unlocked difficulty per level
    protected List<int> _difficultyUnlocked = new List<int>();
    protected List<int> _difficultyUnlockedJapanese = new List<int>();

    //Keep track of levels the player unlocked in a single session
    private int lastNewCompletedLevel = -1;
    
    public static LevelManager Instance = null;
    
    public static bool IsPlayingDLC;
    protected List<int> _difficultyUnlockedDLC = new List<int>();
    public static int UnlockedLevelsDLC;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(Instance);
        }
    }

    // Use this for initialization
    void Start()
    {
        Load();
    }

    void OnEnable()
    {
        MissionEvents.OnMissionComplete += EventManager_OnMissionComplete;

        //Set the mission/campaign to what the selected level is
        EventManager.OnSetMission += EventManager_SetMission;
        EventManager.OnSetCampaign += EventManager_SetCampaign;
    }

    void OnDisable()
    {
        MissionEvents.OnMissionComplete -= EventManager_OnMissionComplete;
        EventManager.OnSetMission -= EventManager_SetMission;
        EventManager.OnSetCampaign -= EventManager_SetCampaign;
    }

    /// <summary>
    /// Sets the current campaign whenever a level is selected in the level menu
    /// </summary>
    /// <param name="item"></param>
    void EventManager_SetCampaign(int item)
    {
        // The selector index is zero based; each campaign maps to its first mission (1, 4, 9, 14,
        // 19), matching GetCampaignLevels.
        switch (item+1)
        {
            case 1:
                currentLevel = 1;
                break;
            case 2:
                currentLevel = 4;
                break;
            case 3:
                currentLevel = 9;
                break;
            case 4:
                currentLevel = 14;
                break;
            case 5:
                currentLevel = 19;
                break;
        }
    }

    /* Get the unlocked difficulty for this level */
    public int GetDifficultyUnlocked(int level)
    {
        if(WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 0)
        {
            // Levels beyond the stored list report 0, meaning no difficulty is unlocked yet.
            if (level < _difficultyUnlocked.Count)
                return _difficultyUnlocked[level];
            return 0;
        }
        else
        {
            if (level < _difficultyUnlockedJapanese.Count)
                return _difficultyUnlockedJapanese[level];
            return 0;
        }
    }

    /* Load in the unlocked levels */
    protected void Load()
    {
        // Both faction counts default to 1, so the first mission is always available.
        unlockedLevels = SecurePlayerPrefs.GetInt("completedLevel", 1);
        unlockedLevelsJapanese = SecurePlayerPrefs.GetInt("completedLevelJapanese", 1);

        //When the game gets rebuilt for Japan, make sure the unlocked level are the same for both factions
        if (unlockedLevelsJapanese < 4 && unlockedLevels > unlockedLevelsJapanese)
        {
            unlockedLevelsJapanese = Mathf.Min(unlockedLevels, 4);
        }
        else if(unlockedLevels < 4 && unlockedLevelsJapanese > unlockedLevels)
        {
            unlockedLevels = Mathf.Min(unlockedLevelsJapanese, 4);
        }
        //Load unlocked difficulties
        _difficultyUnlocked = SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("DifficultyUnlocked", string.Empty)) ?? new List<int>();
        _difficultyUnlockedJapanese = SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("DifficultyUnlockedJapanese", string.Empty)) ?? new List<int>();
        _difficultyUnlockedDLC = SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("DifficultyUnlockedDLC", string.Empty)) ?? new List<int>();

        //Unlock new missions in DLC
        UnlockedLevelsDLC = SecurePlayerPrefs.GetInt("UnlockedLevelsDLC", 0);
    }

    /// <summary>
    /// Update the current mission after clicking a level in the level menus
    /// </summary>
    /// <param name="item"></param>
    void EventManager_SetMission(int item)
    {
        currentLevel = item;
    }

    /// <summary>
    /// Unlock missions when completing a mission
    /// </summary>
    void EventManager_OnMissionComplete()
    {
        // Reset first so DidJustComplete only reports a mission finished during this call.
        lastNewCompletedLevel = -1;

        if(IsPlayingDLC)
        {

            UnlockedLevelsDLC = SecurePlayerPrefs.GetInt("UnlockedLevelsDLC", 0);
            // This must run before UnlockedDifficulty below, because that call changes what
            // IsLevelCompleted returns.
            lastNewCompletedLevel = IsLevelCompleted() ? -1 : WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission;

            UnlockedDifficulty(_difficultyUnlockedDLC, WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission, (DifficultyType)WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty, "DifficultyUnlockedDLC");

            // DLC progress moves forward by one only when the finished mission lies past the
            // unlocked count.
            if (WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission > UnlockedLevelsDLC)
            {
                UnlockedLevelsDLC++;
                SecurePlayerPrefs.SetInt("UnlockedLevelsDLC", UnlockedLevelsDLC);
            }

            PlayerPrefs.SetInt("AskToRate", SecurePlayerPrefs.GetInt("AskToRate", 0) + 1);
            return;
        }

        //Check if this is the first time completing this mission
        if (WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 0 && PlayerPrefs.GetInt("Completed" + WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission + "Difficulty" + WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty, 0) == 0 ||
            WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 1 && PlayerPrefs.GetInt("Completed" + WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission + "Difficulty" + WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty + "Japanese", 0) == 0)
        {
            lastNewCompletedLevel = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission;
        }

        //First make sure the player is completing the latest mission in the campaign
        if (WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 0 && WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission == unlockedLevels && unlockedLevels < 23)
        {
            unlockedLevels++;

            //Save the unlocked level
            SecurePlayerPrefs.SetInt("completedLevel", unlockedLevels);
        }
        else if (WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 1 && WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission == unlockedLevelsJapanese && unlockedLevelsJapanese < 23)
        {
            unlockedLevelsJapanese++;

            //Save the unlocked level
            SecurePlayerPrefs.SetInt("completedLevelJapanese", unlockedLevelsJapanese);
        }

        //When the game gets rebuilt for Japan, make sure the unlocked level are the same for both factions
        if (unlockedLevelsJapanese < 4 && unlockedLevels > unlockedLevelsJapanese)
        {
            unlockedLevelsJapanese = Mathf.Min(unlockedLevels, 4);
        }
        else if (unlockedLevels < 4 && unlockedLevelsJapanese > unlockedLevels)
        {
            unlockedLevels = Mathf.Min(unlockedLevelsJapanese, 4);
        }

        //Save that this mission is now completed with the current difficulty
        string faction = string.Empty;
        if (WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 1)
            faction = "Japanese";

        PlayerPrefs.SetInt("Completed" + WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission + "Difficulty" + WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty + faction, 1);
        // This overload only changes anything on the last mission of a campaign.
        UnlockedDifficulty(WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission, (DifficultyType)WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty);


        //Keep track of completed missions for when asking the user to leave a rating
        PlayerPrefs.SetInt("AskToRate", SecurePlayerPrefs.GetInt("AskToRate", 0) + 1);
    }

    /// <summary>
    /// Mission numbers are one based, so level 1 is stored at index 0; the list is padded with
    /// zeros up to that index.
    /// </summary>
    public void UnlockedDifficulty(List<int> list, int level, DifficultyType difficulty, string saveId)
    {
        level--;
        for (int i = list.Count; i < level + 1; i++)
        {
            list.Add(0);
        }
        // The stored value is the difficulty plus one, and it only ever goes up, so replaying on a
        // lower difficulty never lowers it.
        if (list[level] <= (int)difficulty)
            list[level] = (int)difficulty + 1;

        PlayerPrefs.SetString(saveId, SerializeToString.XmlSerializeToString(list));
    }

    /// <summary>
    /// Unlock the difficulty
    /// </summary>
    public void UnlockedDifficulty(int level, DifficultyType difficulty)
    {
        // Difficulty unlocks only when a campaign's final mission is finished, and then apply to
        // every mission of that campaign.
        if (!IsLastLevelOfCampaign(WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission, WelbeVel.Singleton<LoadInScenes>.Instance.CurrentCampaign)) return;

        int[] levels = GetCampaignLevels(WelbeVel.Singleton<LoadInScenes>.Instance.CurrentCampaign);
        var list = WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 0 ? _difficultyUnlocked : _difficultyUnlockedJapanese;
        for (int c = 0; c < levels.Length; c++)
        {
            // Unlike the DLC overload, this list is indexed directly by mission number, so index 0
            // is left unused.
            if (levels[c] + 1 > list.Count)
            {
                //Add entries
                for (int index = list.Count; index < levels[c] + 1; ++index)
                {
                    //fill with with 0s
                    list.Add(0);
                }
            }

            if (levels[c] < list.Count)
            {
                //Save that this mission is now unlocked on this difficulty, never lowering it
                list[levels[c]] = Mathf.Max(list[levels[c]], (int)difficulty + 1);
            }
            else
            {
                UnityEngine.Debug.LogError("Something went horribly wrong with saving difficulty");
            }
        }

        //Save the difficulties
        PlayerPrefs.SetString("DifficultyUnlocked", SerializeToString.XmlSerializeToString(_difficultyUnlocked));
        PlayerPrefs.SetString("DifficultyUnlockedJapanese", SerializeToString.XmlSerializeToString(_difficultyUnlockedJapanese));
    }

    /// <summary>
    /// Was the current mission completed for the first time on this difficulty?
    /// </summary>
    /// <returns>True if the current mission is the one newly completed.</returns>
    public bool DidJustComplete()
    {
        // True only for a mission flagged as new by the last completion event; -1 never matches.
        if (WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission == lastNewCompletedLevel) { return true; }
        return false;
    }

    /// <summary>
    /// Is this campaign level already completed?
    /// </summary>
    /// <param name="level">The mission (level) of the campaign</param>
    /// <param name="difficulty">The difficulty the player was playing on</param>
    /// <returns>True if this mission is already completed at this difficulty</returns>
    public static bool IsLevelCompleted(int level = -1, int difficulty = -1)
    {
        // A negative argument falls back to the current mission or difficulty.
        if(level < 0)
        {
            level = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission;
        }
        if(difficulty < 0)
        {
            difficulty = WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty;
        }
        if(IsPlayingDLC)
        {
            // DLC data uses zero based indices with the difficulty plus one stored, so it counts
            // as completed when difficulty < stored value.
            level--;
            var currentMaxDifficultyUnlock = level < Instance._difficultyUnlockedDLC.Count ? Instance._difficultyUnlockedDLC[level] : 0;
            return difficulty < currentMaxDifficultyUnlock;
        }

        string faction = string.Empty;
        if (WelbeVel.Singleton<Account>.Instance.CurrentFactionIndex == 1)
            faction = "Japanese";
        return (PlayerPrefs.GetInt("Completed" + level + "Difficulty" + difficulty + faction, 0) == 1);
    }    

    /// <summary>
    /// Returns true if this level is the last level of its campaign
    /// </summary>
    /// <param name="level">The mission number</param>
    /// <param name="campaign"></param>
    /// <returns></returns>
    public static bool IsLastLevelOfCampaign(int level, int campaign)
    {
        if(
                (campaign == 1 && level == 3) || //First campaign, level 3
                (campaign == 2 && level == 8) || //Second campaign, level 8
                (campaign == 3 && level == 13) || //etc.
                (campaign == 4 && level == 18) ||
                (campaign == 5 && level == 23) 
            )
        {
            return true;                
        }
        return false;
    }
    /// <summary>
    /// Returns an empty array for an unknown campaign; callers that loop over it then do nothing.
    /// </summary>
    public static int[] GetCampaignLevels(int campaign)
    {
        if (campaign == 1) { return new int[] { 1, 2, 3 }; }
        if (campaign == 2) { return new int[] { 4, 5, 6, 7, 8 }; }
        if (campaign == 3) { return new int[] { 9, 10, 11, 12, 13 }; }
        if (campaign == 4) { return new int[] { 14, 15, 16, 17, 18 }; }
        if (campaign == 5) { return new int[] { 19, 20, 21, 22, 23 }; }

        UnityEngine.Debug.LogError("No campaign levels could be found");
        return new int[] { };
    }
}
