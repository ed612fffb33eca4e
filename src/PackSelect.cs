using UnityEngine;
using WelbeVel.UI;

/// <summary>
/// The oil-rig pack's missions on the missions menu, where no pack mission is being played: each
/// can be chosen once the pack is unlocked and the one before it is done.
/// </summary>
public class PackSelect : MonoBehaviour
{
    public UIButton[] Missions;

    void Awake()
    {
        LevelManager.IsPlayingDLC = false;
    }

    void Update()
    {
        bool unlocked = PlayerPrefs.GetInt("OilRigMission_Unlocked", 0) == 1;
        for (int m = 1; m <= Missions.Length; m++)
            Missions[m - 1].Interactable = unlocked && m <= LevelManager.UnlockedLevelsDLC + 1;
    }

    public void StartMission(int mission)
    {
        LevelManager.IsPlayingDLC = true;
        EventManager.SetCampain(5);
        EventManager.SetMission(mission);
        LoadInScenes.Instance.StartScenes();
    }
}
