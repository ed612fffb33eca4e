/*
 * Runs one mission as a sequence of objectives. On Start it resolves the title and description,
 * publishes a MissionData with per-difficulty rewards, begins the shared global conditions and
 * then the first objective, and raises MissionBegin. Each frame while active it updates the
 * current objective and the global conditions. Objective success unsubscribes from that objective
 * and advances CurrentObjectiveIndex, either starting the next objective or, past the last,
 * raising MissionComplete; failure raises MissionFail. The active flag guards both endings, and
 * static EventManager and MissionEvents events can fail the mission, force it complete, or ask it
 * for a difficulty multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mission : MonoBehaviour
{
    /// <summary>
    /// Pair of currency amounts. Start fills SoftCurrencyReward from the data object's money values
    /// and HardCurrencyReward from its gold values.
    /// </summary>
    [System.Serializable]
    public class MissionReward
    {
        [SerializeField]
        public int SoftCurrencyReward = 0;
        [SerializeField]
        public int HardCurrencyReward = 0;

        public MissionReward()
        {
        }

        public MissionReward(int soft, int hard)
        {
            SoftCurrencyReward = soft;
            HardCurrencyReward = hard;
        }
    }

    /// <summary>
    /// Read-only snapshot of a mission's display text, number and three rewards, handed out through
    /// MissionEvents.RegisterMissionData.
    /// </summary>
    public class MissionData
    {
        public readonly string MissionTitle;
        public readonly string MissionDescription;
        public readonly uint MissionNumber;
        public readonly MissionReward EasyReward;
        public readonly MissionReward NormalReward;
        public readonly MissionReward HardReward;

        public MissionData(string missionTitle, string missionDescription, uint missionNumber, MissionReward easyReward, MissionReward normalReward, MissionReward hardReward)
        {
            MissionTitle = missionTitle;
            MissionDescription = missionDescription;
            MissionNumber = missionNumber;
            EasyReward = easyReward;
            NormalReward = normalReward;
            HardReward = hardReward;
        }

        /// <summary>
        /// Maps 0, 1 and 2 to the easy, normal and hard rewards. Any other value gets a new zero
        /// reward, so an unknown difficulty pays nothing rather than throwing.
        /// </summary>
        public MissionReward GetDifficultyReward(int difficulty)
        {
            switch (difficulty)
            {
                case 0: return EasyReward;
                case 1: return NormalReward;
                case 2: return HardReward;
                default: return new MissionReward();
            }
        }
    }

    /// <summary>
    /// Raised after every objective success, including the last one, after the mission state has
    /// been updated.
    /// </summary>
    public System.Action ObjectiveSuccess;

    public int CurrentObjectiveIndex { get; protected set; } = 0;
    /// <summary>
    /// Null once CurrentObjectiveIndex has reached Objectives.Count, which happens after the last
    /// objective succeeds.
    /// </summary>
    public MissionObjective CurrentMissionObjective
    {
        get
        {
            if (CurrentObjectiveIndex < Objectives.Count)
            {
                return Objectives[CurrentObjectiveIndex];
            }
            else
            {
                return null;
            }
        }
    }
    [SerializeField]
    protected MissionDataObject Data;
    /// <summary>
    /// Created in Start and passed by ref into each objective's Begin, so SubscribeToGlobal
    /// conditions can wrap its shared conditions.
    /// </summary>
    protected GlobalMissionObjective globalObjective;

    [SerializeField] protected uint MissionNumber = 1;
    [SerializeField]
    protected List<MissionObjective> Objectives = new List<MissionObjective>(); // Contains all Objectives that must be completed to get Reward
    [SerializeField]
    protected List<ObjectiveConditionData> GlobalConditions = new List<ObjectiveConditionData>(); // Contains all reusable conditions that you can subscribe to in the Mission Objectives
    /// <summary>
    /// True from Start until the mission completes or fails. Update, OnObjectiveFail and the
    /// force-complete loop all depend on it.
    /// </summary>
    protected bool active = false;

    public int TotalObjectives
    {
        get
        {
            if (Objectives == null)
            {
                return 0;
            }
            else
            {
                return Objectives.Count;
            }
        }
    }

    public int GetMissionNumber
    {
        get
        {
            return (int)MissionNumber;
        }
    }

    protected virtual void OnEnable()
    {
        // Player death goes to the same handler as an external fail, so both end the mission
        // through OnObjectiveFail.
        EventManager.OnPlayerKilled += MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalFailMission += MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalCompleteMission += MissionEvents_OnCompleteMission;
        EventManager.OnRequestDifficulty += EventManager_OnRequestDifficulty;
    }

    protected virtual void OnDisable()
    {
        EventManager.OnPlayerKilled -= MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalFailMission -= MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalCompleteMission -= MissionEvents_OnCompleteMission;
        EventManager.OnRequestDifficulty -= EventManager_OnRequestDifficulty;
    }

    protected virtual void MissionEvents_OnExternalFailMission()
    {
        OnObjectiveFail();
    }
    /// <summary>
    /// Each OnObjectiveSuccess call finishes the current objective and advances the index. The loop
    /// stops when the last one sets active to false.
    /// </summary>
    protected virtual void MissionEvents_OnCompleteMission()
    {
        while (active)
        {
            OnObjectiveSuccess();
        }
    }

    /// <summary>
    /// Starts from 1 and stays 1 when the selected difficulty has no modifier entry. Example: base
    /// 0.2, target ship 3, current ship 1 and 0.1 per lower ship give 1 + 0.2 + 0.1 × 2 = 1.4.
    /// </summary>
    protected virtual float EventManager_OnRequestDifficulty()
    {
        float difficulty = 1;
        int selectedDifficultyIndex = LoadInScenes.Instance.Difficulty;
        if (Data.DifficultyModifiers.Count > selectedDifficultyIndex)
        {
            MissionDataObject.Difficulty data = Data.DifficultyModifiers[selectedDifficultyIndex];
            difficulty += data.BaseDifficultyModifier;
            int playerShipDifference = Account.Instance.CurrentShipIndex - data.TargetShip;
            if (playerShipDifference < 0)
            {
                difficulty += data.IncreasePerLowerShip * Mathf.Abs(playerShipDifference);
            }
            else
            {
                difficulty += data.IncreasePerHigherShip * playerShipDifference;
            }
            // Floors the result at 0.5, so large negative modifiers cannot push the multiplier to
            // zero or below.
            difficulty = Mathf.Max(difficulty, 0.5f);
        }
        return difficulty;
    }

    protected virtual void Start()
    {
        string title;
        // A localisation ID takes priority; the plain text from the data object is used only when
        // the ID is null or empty.
        if (string.IsNullOrEmpty(Data.TitleLocalisationID))
        {
            title = Data.SubTitle;
        }
        else
        {
            title = I2.Loc.ScriptLocalization.Get(Data.TitleLocalisationID);
        }

        string description;
        if (string.IsNullOrEmpty(Data.DescriptionLocalisationID))
        {
            description = Data.Description;
        }
        else
        {
            description = I2.Loc.ScriptLocalization.Get(Data.DescriptionLocalisationID);
        }

        MissionEvents.RegisterMissionData(new MissionData(title, description, MissionNumber,
            new MissionReward(Data.EasyMoneyReward, Data.EasyGoldReward),
            new MissionReward(Data.MediumMoneyReward, Data.MediumGoldReward),
            new MissionReward(Data.HardMoneyReward, Data.HardGoldReward)
        ));
        CurrentObjectiveIndex = 0; // Set current index to first objective
        // Begin Global Conditions
        globalObjective = new GlobalMissionObjective(GlobalConditions);
        // The global conditions must exist before the first objective begins, because a
        // SubscribeToGlobal condition reads globalObjective.objectiveConditions inside Begin.
        globalObjective.Begin();
        StartCurrentObjective();
        active = true;
        MissionEvents.MissionBegin();
    }

    protected virtual void Update()
    {
        if (active)
        {
            // The index is valid here, because active turns false in the same call that moves the
            // index to Objectives.Count.
            Objectives[CurrentObjectiveIndex].UpdateObjective();
            // Also update all global conditions
            globalObjective.UpdateObjective();
        }
    }

    protected virtual void StartCurrentObjective()
    {
        Objectives[CurrentObjectiveIndex].Begin(ref globalObjective);
        // Paired with the unsubscribes in OnObjectiveSuccess and OnObjectiveFail, so the mission
        // only ever listens to the current objective.
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess += OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail += OnObjectiveFail;
    }

    protected virtual void OnObjectiveSuccess()
    {
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess; // Stop listening to successful completion of this condition;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail; // Stop listening to failing this condition;
        CurrentObjectiveIndex++; // Go to next Objective
        if (CurrentObjectiveIndex < Objectives.Count)
        {
            Debug.Log("OBJECTIVE " + CurrentObjectiveIndex + " COMPLETE");
            MissionEvents.ObjectiveComplete();
            StartCurrentObjective(); // And then start it
        }
        else
        {
            Debug.Log("MISSION COMPLETE");
            active = false;
            MissionEvents.MissionComplete();
        }
        if (ObjectiveSuccess != null)
        {
            ObjectiveSuccess.Invoke();
        }
    }

    protected virtual void OnObjectiveFail()
    {
        // Ignores failures that arrive after the mission has already completed or failed, so
        // MissionFail is raised at most once per run.
        if (!active)
        {
            return;
        }
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess; // Stop listening to successful completion of this condition;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail; // Stop listening to failing this condition;
        Debug.Log("MISSION FAIL");
        MissionEvents.MissionFail();
        active = false;
    }

    /// <summary>
    /// Collects every SpawnerTag, global conditions first and then each objective's conditions in
    /// order. Duplicates and empty tags are kept as they are.
    /// </summary>
    public string[] GetSpawnerTags()
    {
        List<string> tags = new List<string>();
        for (int globalIndex = 0; globalIndex < GlobalConditions.Count; globalIndex++)
        {
            tags.Add(GlobalConditions[globalIndex].SpawnerTag);
        }
        for (int objectiveIndex = 0; objectiveIndex < Objectives.Count; objectiveIndex++)
        {
            for (int conditionIndex = 0; conditionIndex < Objectives[objectiveIndex].ObjectiveConditionData.Count; conditionIndex++)
            {
                tags.Add(Objectives[objectiveIndex].ObjectiveConditionData[conditionIndex].SpawnerTag);
            }
        }
        return tags.ToArray();
    }
}
