/*
 * Lists the current mission objective's conditions as lines of text, built from a reusable pool of
 * Text objects. GetTextField hands out pool entries in turn, making new ones from the prefab when
 * the pool runs short, and TurnOffAllTextField hides them all and rewinds the handout index. When
 * a new objective begins, each condition gets an Objective holding its own text lines and
 * prefixes. The condition is given a callback with its index, so that later updates rewrite only
 * those lines. A wave start replaces everything with one endless-wave line. Helper formatters
 * build lines for specific condition types from their counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionObjectiveUI : MonoBehaviour
{
    public Text ObjectiveText;
    public GameObject ObjectiveTextPrefab;
    public float DistanceTweak;
    protected Mission _mission;
    protected Transform _player;

    /// <summary>
    /// Pool of every Text created so far; _textIndex is the next one to hand out.
    /// </summary>
    protected List<Text> _objective = new List<Text>();
    private List<Objective> objectives = new List<Objective>();
    protected int _textIndex;

    #region Unity Functions

    protected virtual void Awake()
    {
        // Listen to Events
        MissionEvents.OnNewObjectiveBegin += MissionEvents_OnNewObjectiveBegin;
        EventManager.OnRegisterPlayer += OnRegisterPlayer;
        EventManager.OnWaveStart += EventManager_OnWaveStart;
    }

    protected void OnDestroy()
    {
        // Remove events
        MissionEvents.OnNewObjectiveBegin -= MissionEvents_OnNewObjectiveBegin;
        EventManager.OnRegisterPlayer -= OnRegisterPlayer;
        EventManager.OnWaveStart -= EventManager_OnWaveStart;
    }

    #endregion

    #region Custom Functions

    protected void OnRegisterPlayer(Transform trans)
    {
        _player = trans;
    }

    private void EventManager_OnWaveStart(int index)
    {
        EndlessWave(index);
    }

    /// <summary>
    /// Hands out fields one after another; after a rewind the same objects are reused in the same
    /// order.
    /// </summary>
    protected Text GetTextField()
    {
        Text text = GetTextField(_textIndex);
        _textIndex++;
        return text;
    }


    /// <summary>
    /// A new field is appended, so it lands at the requested index only when index equals the pool
    /// size, which the caller's step-by-one index keeps true. The new object is placed at world
    /// zero with unit scale.
    /// </summary>
    protected Text GetTextField(int index)
    {
        Text text;
        if (index < _objective.Count)
        {
            text = _objective[index];
            text.gameObject.SetActive(true);
        }
        else
        {
            GameObject obj = Instantiate(ObjectiveTextPrefab, transform);
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            text = obj.GetComponent<Text>();
            _objective.Add(text);
        }
        return text;
    }

    /// <summary>
    /// Destroyed entries compare equal to null and are skipped.
    /// </summary>
    protected void TurnOffAllTextField()
    {
        foreach (Text text in _objective)
        {
            if (text != null)
                text.gameObject.SetActive(false);
        }
        _textIndex = 0;
    }

    private void MissionEvents_OnNewObjectiveBegin()
    {
        OnObjectiveBegin();
    }

    #endregion

    /// <summary>
    /// One per condition: amount lines, each shown as prefix[j] followed by the condition's current
    /// suffix[j].
    /// </summary>
    public class Objective
    {
        public List<Text> texts;
        public List<string> prefix;
        public int amount;
        public ObjectiveCondition condition;
    }

    /// <summary>
    /// The Mission is found only on the first objective. The pool is rewound first so the new lines
    /// reuse fields from the start, and an objective index of 0 out of 3 shows "1/3".
    /// </summary>
    protected virtual void OnObjectiveBegin()
    {
        if(_mission == null)
        {
            _mission = FindObjectOfType<Mission>();
        }

        TurnOffAllTextField();
        var conditions = _mission.CurrentMissionObjective.ObjectiveConditionData;

        if (ObjectiveText != null)
        {
            ObjectiveText.text = I2.Loc.ScriptLocalization.Get("Objectives/Objectives Text") + " " + (_mission.CurrentObjectiveIndex + 1) + "/" + _mission.TotalObjectives;
        }

        // Each position in objectives matches a condition index, which is the index the update
        // callback receives.
        objectives.Clear();
        for (int i = 0; i < conditions.Count; i++)
        {
            Objective objective = new Objective();
            objective.texts = new List<Text>();

            objective.condition = _mission.CurrentMissionObjective.objectiveConditions[i];
            objective.condition.SetConditionUpdatedCallback(OnConditionUpdated, i);

            objective.amount = objective.condition.GetConditionAmount();
            for (int j = 0; j < objective.amount; j++)
            {
                objective.texts.Add(GetTextField());
            }
            objective.prefix = objective.condition.GetPrefixes();

            objectives.Add(objective);
            // Called only after the Add above, because OnConditionUpdated reads objectives[index].
            OnConditionUpdated(i);
        }
    }

    /// <summary>
    /// Both prefix and suffix need at least amount entries; null text lines are skipped.
    /// </summary>
    private void OnConditionUpdated(int index)
    {
        Objective objective = objectives[index];
        List<string> suffix = objective.condition.GetSuffix();

        for (int j = 0; j < objective.amount; j++)
        {
            if (objective.texts[j] != null)
            {
                objective.texts[j].text = objective.prefix[j] + suffix[j];
            }
        }
    }

    private void EndlessWave(int index)
    {
        TurnOffAllTextField();
        Text text = GetTextField();
        // Wave 3, for example, shows the localized endless text followed by " 3".
        text.text = I2.Loc.ScriptLocalization.Get("Objectives/Endless Objective") + " " + index;
    }

    /// <summary>
    /// Writes one line per destructible. The description comes from the localized ID first, then
    /// the plain Description, then a default text. The required count comes from the group array
    /// when separate targets are used and the array is long enough, and from the shared value
    /// otherwise. Lines turn green once met, and the shown count is capped, so 7 destroyed out of 5
    /// reads 5/5.
    /// </summary>
    private void DestroyTargets(int index)
    {
        TurnOffAllTextField();

        var condition = _mission.CurrentMissionObjective.objectiveConditions[index];
        var destroyTargetsCondition = (DestroyTargetsCondition)condition;

        Text text = null;
        for (int i = 0; i < destroyTargetsCondition.destructibles.Length; i++)
        {
            MissionDestructibles destructible = destroyTargetsCondition.destructibles[i];
            text = GetTextField();

            // get condition
            // write to UI

            string desc = string.Empty;
            if (!string.IsNullOrEmpty(destructible.LocalisedID))
            {
                desc = I2.Loc.ScriptLocalization.Get(destructible.LocalisedID) + " ";
            }

            if (!string.IsNullOrEmpty(destructible.Description) && string.IsNullOrEmpty(desc))
            {
                desc = destructible.Description + " ";
            }

            // If don't have any description then give it a default one.
            if (string.IsNullOrEmpty(desc))
            {
                desc = I2.Loc.ScriptLocalization.Get("Objectives/Destroy Targets Objective");
            }

            string col;

            uint requiredTargets = destroyTargetsCondition.requiredTargets;
            if (destroyTargetsCondition.useSeperateRequiredTargets && i < destroyTargetsCondition.groupRequiredTargets.Length)
            {
                requiredTargets = destroyTargetsCondition.groupRequiredTargets[i];
            }

            uint destroyedTargets = (!destroyTargetsCondition.useSeperateRequiredTargets ? destroyTargetsCondition.destroyedTargets : destroyTargetsCondition.groupDestroyedTargets[i]);

            col = (destroyedTargets >= requiredTargets) ? "<color=green>" : "<color=orange>";
            text.text = desc + col + 
                Mathf.Min(destroyedTargets, requiredTargets) + "/" + requiredTargets +"</color>";
        }
    }

    /// <summary>
    /// Uses the same description fallback as DestroyTargets and always shows the alive count
    /// against the required count in orange.
    /// </summary>
    private void ProtectTargets(int index)
    {
        TurnOffAllTextField();

        var conditionData = _mission.CurrentMissionObjective.ObjectiveConditionData[index];
        var condition = _mission.CurrentMissionObjective.objectiveConditions[index];

        var protectTargetsCondition = (ProtectTargetsCondition)condition;

        for (int i = 0; i < conditionData.Destructibles.Length; i++)
        {
            MissionDestructibles destructible = conditionData.Destructibles[i];

            Text text = GetTextField();

            // get condition
            // write to UI

            string desc = string.Empty;
            if (!string.IsNullOrEmpty(destructible.LocalisedID))
            {
                desc = I2.Loc.ScriptLocalization.Get(destructible.LocalisedID) + " ";
            }

            if (!string.IsNullOrEmpty(destructible.Description) && string.IsNullOrEmpty(desc))
            {
                desc = destructible.Description + " ";
            }

            // If don't have any description then give it a default one.
            if (string.IsNullOrEmpty(desc))
            {
                desc = I2.Loc.ScriptLocalization.Get("Objectives/Protect Targets Objective");
            }

            text.text = desc + " <color=orange>" + protectTargetsCondition.aliveTargets + "/" + protectTargetsCondition.requiredAliveTargets +"</color>";
        }
    }

    /// <summary>
    /// The remaining seconds are cut to a whole number and added to a zero DateTime, so 75.9
    /// seconds shows as 01:15. Times under 15 seconds are shown in red.
    /// </summary>
    private void TimeLimit(int index)
    {
        TurnOffAllTextField();

        var condition = _mission.CurrentMissionObjective.objectiveConditions[index];
        var timeLimitCondition = (TimeLimitCondition)condition;

        DateTime timeLimitDuration = new DateTime();
        timeLimitDuration = timeLimitDuration.AddSeconds((long)timeLimitCondition.RemainingTime);
        
        // get condition
        // write to UI
        Text text = GetTextField();

        string desc = I2.Loc.ScriptLocalization.Get("Objectives/Time Limit Objective");


        if (timeLimitCondition.RemainingTime < 15)
        {
            text.text = desc + " <color=red>" + string.Format("{0:D2}:{1:D2}", timeLimitDuration.Minute, timeLimitDuration.Second) +"</color>";
        }
        else
        {
            text.text = desc + " <color=orange>" + string.Format("{0:D2}:{1:D2}", timeLimitDuration.Minute, timeLimitDuration.Second) +"</color>";
        }
    }

    /// <summary>
    /// This one does not rewind the pool, so its line follows any lines already shown, and the
    /// description key is shown as it is.
    /// </summary>
    private void EnableGameObjects(int index)
    {
        var condition = _mission.CurrentMissionObjective.objectiveConditions[index];
        var enableGameObjectsCondition = (EnableGameObjectsCondition)condition;

        Text text = GetTextField();
        text.text = enableGameObjectsCondition.ObjectiveDescriptionKey;
    }

    /// <summary>
    /// Shows a single fixed localized line after rewinding the pool.
    /// </summary>
    private void ReachDestination(int index)
    {
        TurnOffAllTextField();

        var condition = _mission.CurrentMissionObjective.objectiveConditions[index];
        var reachDestinationCondition = (ReachDestinationCondition)condition;

        Text text = GetTextField();
        // get condition
        // write to UI

        text.text = I2.Loc.ScriptLocalization.Get("Objectives/Reach Destination Objective");
    }
}
