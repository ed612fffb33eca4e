/*
 * Each choice on the menu goes to EventManager, and then Refresh rebuilds every button from
 * LevelManager's unlock data and the difficulty it reads back from LoadInScenes. StartMission
 * sends the campaign and the mission, then starts the scenes.
 */
using System.Linq;
using UnityEngine;
using WelbeVel.UI;

/// <summary>
/// The missions menu: lets only unlocked campaigns, difficulties and missions be chosen and shows
/// the chosen campaign's missions. Choosing a campaign in which the chosen difficulty is locked
/// chooses the highest unlocked one.
/// </summary>
public class MissionSelect : MonoBehaviour
{
    public UIButton[] Campaigns, Difficulties, Missions;
    /// <summary>
    /// Counts from 1 and starts at campaign 1 until another campaign is chosen.
    /// </summary>
    public int Campaign = 1;

    void OnEnable() { Refresh(); }

    public void SelectCampaign(int campaign)
    {
        Campaign = campaign;
        // EventManager takes the campaign counted from 0, while Campaign and the buttons count
        // from 1.
        EventManager.SetCampain(campaign - 1);
        // A campaign's difficulty unlock is read from its first level. For example, if unlocked is
        // 1 and difficulty 2 is chosen, difficulty 1 is set.
        int unlocked = LevelManager.Instance.GetDifficultyUnlocked(LevelManager.GetCampaignLevels(campaign)[0]);
        if (LoadInScenes.Instance.Difficulty > unlocked)
        {
            EventManager.SetDifficulty(unlocked);
        }
        Refresh();
    }

    public void SelectDifficulty(int difficulty)
    {
        EventManager.SetDifficulty(difficulty);
        Refresh();
    }

    public void StartMission(int mission)
    {
        EventManager.SetCampain(Campaign - 1);
        EventManager.SetMission(mission);
        WelbeVel.Singleton<LoadInScenes>.Instance.StartScenes();
    }

    public void Refresh()
    {
        LevelManager levels = LevelManager.Instance;
        int difficulty = LoadInScenes.Instance.Difficulty;
        int[] campaignLevels = LevelManager.GetCampaignLevels(Campaign);
        for (int c = 0; c < Campaigns.Length; c++)
        {
            // Button c stands for campaign c + 1.
            Campaigns[c].Selected = c + 1 == Campaign;
            // A campaign opens once its first level is within UnlockedLevels.
            Campaigns[c].Interactable = LevelManager.GetCampaignLevels(c + 1)[0] <= levels.UnlockedLevels;
        }
        for (int d = 0; d < Difficulties.Length; d++)
        {
            Difficulties[d].Selected = d == difficulty;
            Difficulties[d].Interactable = d <= levels.GetDifficultyUnlocked(campaignLevels[0]);
        }
        // m is the mission number, and button m - 1 shows it.
        for (int m = 1; m <= Missions.Length; m++)
        {
            UIButton button = Missions[m - 1];
            button.SetButtonState(ButtonState.HideButton, campaignLevels.Contains(m));
            // A mission is playable only if it is unlocked, the chosen difficulty is unlocked for
            // it, and its data has that difficulty. Each Refresh loads that data again for every
            // button.
            button.Interactable = m <= levels.UnlockedLevels && difficulty <= levels.GetDifficultyUnlocked(m)
                && Resources.Load<MissionDataObject>("Missions/Mission" + m).HasDifficulty(difficulty);
        }
    }
}
