using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission's info view: the title and description that the mission registers when it starts,
/// and on victory the reward of the difficulty played (LoadInScenes' Difficulty), which is added to
/// the account once and saved.
/// </summary>
public class MissionInfoUI : MonoBehaviour
{
    public Text Title;
    public Text Description;
    [Tooltip("Hidden until the mission is won.")]
    public Text Reward;

    private Mission.MissionData missionData;

    void OnEnable()
    {
        MissionEvents.OnRegisterMissionData += MissionEvents_OnRegisterMissionData;
        MissionEvents.OnMissionComplete += MissionEvents_OnMissionComplete;
    }

    void OnDisable()
    {
        MissionEvents.OnRegisterMissionData -= MissionEvents_OnRegisterMissionData;
        MissionEvents.OnMissionComplete -= MissionEvents_OnMissionComplete;
    }

    private void MissionEvents_OnRegisterMissionData(Mission.MissionData data)
    {
        missionData = data;
        Title.text = data.MissionTitle;
        Description.text = data.MissionDescription;
    }

    private void MissionEvents_OnMissionComplete()
    {
        if (missionData == null)
        {
            return;
        }

        Mission.MissionReward reward = missionData.GetDifficultyReward(LoadInScenes.Instance.Difficulty);
        missionData = null;
        Account.Instance.SoftCurrency += reward.SoftCurrencyReward;
        Account.Instance.HardCurrency += reward.HardCurrencyReward;
        Account.Instance.Save();
        Reward.text = "Reward: " + reward.SoftCurrencyReward + " cash, " + reward.HardCurrencyReward + " gold";
        Reward.gameObject.SetActive(true);
    }
}
