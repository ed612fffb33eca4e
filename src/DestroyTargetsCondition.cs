/*
 * Tracks a "destroy targets" objective across one or more destructible groups, counting kills
 * either as one total or per group. Existing kill counts are read at construction, and Begin can
 * succeed at once if they already meet the requirement. A kill event advances the counts and
 * raises success, while convoy groups can raise a fail when enough targets reach their
 * destination. GetPrefixes and GetSuffix build the per-line label and a coloured progress text.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

public class DestroyTargetsCondition : ObjectiveCondition
{
    /// <summary>
    /// Counts arrivals of this condition's targets, reported by convoy groups.
    /// </summary>
    private uint destinationReachedTargets;

    /// <summary>
    /// Flat list of every group's destructible transforms, used for the total count and the arrival
    /// check.
    /// </summary>
    protected Transform[] targets;

    public readonly uint requiredTargets;
    /// <summary>
    /// Indexed in step with destructibles and used only in per-group mode; it needs at least one
    /// entry per group.
    /// </summary>
    public readonly uint[] groupRequiredTargets;
    public readonly MissionDestructibles[] destructibles;
    public readonly bool useSeperateRequiredTargets;

    public uint destroyedTargets { get; protected set; }
    public uint[] groupDestroyedTargets { get; protected set; }

    public uint DestinationReachedTargets
    {
        get { return destinationReachedTargets; }
    }

    /// <summary>
    /// Seeds both counters from each group's DestroyedItems, registers every item as a target enemy
    /// and subscribes to arrivals of convoy groups.
    /// </summary>
    public DestroyTargetsCondition(MissionDestructibles[] _destructibles, uint _requiredTargets, bool _useSeperateRequiredTargets, uint[] _groupRequiredTargets)
    {
        requiredTargets = _requiredTargets;
        groupRequiredTargets = _groupRequiredTargets;
        useSeperateRequiredTargets = _useSeperateRequiredTargets;
        destructibles = _destructibles;

        List<Transform> targetTransforms = new List<Transform>();

        destroyedTargets = 0;
        groupDestroyedTargets = new uint[_destructibles.Length];

        for (int i = 0; i < _destructibles.Length; i++)
        {
            destroyedTargets += _destructibles[i].DestroyedItems;
            groupDestroyedTargets[i] = _destructibles[i].DestroyedItems;

            for (int j = 0; j < _destructibles[i].DestructibleItems.Length; j++)
            {
                targetTransforms.Add(_destructibles[i].DestructibleItems[j]);
                EventManager.RegisterTargetEnemy(_destructibles[i].DestructibleItems[j]);
            }

            if(_destructibles[i] is ConvoyObjective)
            {
                ConvoyObjective convoy = _destructibles[i] as ConvoyObjective;
                convoy.TargetsReachedDestinationChanged += TargetsReachedDestination;
            }
        }

        // The flat array is built after all groups are walked, so its order follows the groups and
        // then their items.
        targets = targetTransforms.ToArray();
    }

    public override void Begin()
    {
        // The kill handler is attached before the base Begin and before the immediate completion
        // check below.
        EventManager.OnEnemyKilled += OnTargetKilled;
        base.Begin();

        if(useSeperateRequiredTargets)
        {
            bool complete = true;
            for (int i = 0; i < destructibles.Length; i++)
            {
                // Every group must meet its own requirement, e.g. required [2,1] with destroyed
                // [2,0] stays incomplete.
                complete = groupDestroyedTargets[i] < groupRequiredTargets[i] ? false : complete;

            }
            if (complete)
            {
                TargetsDestroyed();
            }
        }
        else
        {
            if (destroyedTargets >= requiredTargets)
            {
                TargetsDestroyed();
            }
        }
    }
    /// <summary>
    /// Detaches the kill handler and the arrival handlers that the constructor attached to convoy
    /// groups.
    /// </summary>
    public override void Stop()
    {
        EventManager.OnEnemyKilled -= OnTargetKilled;
        for (int i = 0; i < destructibles.Length; i++)
        {
            if (destructibles[i] is ConvoyObjective)
            {
                (destructibles[i] as ConvoyObjective).TargetsReachedDestinationChanged -= TargetsReachedDestination;
            }
        }
        base.Stop();
    }

    void TargetsReachedDestination(Transform target)
    {
        // Arrivals while inactive, or of transforms that are not this condition's targets, are
        // ignored.
        if (!_active || targets.FirstOrDefault(x => x == target) == null) return;
        destinationReachedTargets++;
        // Arrivals are compared against requiredTargets in both counting modes, and the fail is
        // raised once. The global handler runs before the condition's own.
        if (destinationReachedTargets == requiredTargets)
        {
            if (GlobalConditionFail != null) GlobalConditionFail();
            if (ConditionFail != null) ConditionFail();
        }
    }

    /// <summary>
    /// Kills are ignored while inactive and, in both modes, kills of transforms that are not
    /// targets change no count.
    /// </summary>
    void OnTargetKilled(Transform targetTransform)
    {
        if (_active)
        {
            if (useSeperateRequiredTargets)
            {
                for (int i = 0; i < destructibles.Length; i++)
                {
                    for (int j = 0; j < destructibles[i].DestructibleItems.Length; j++)
                    {
                        // A transform listed in more than one group counts once for each group it
                        // appears in.
                        if (targetTransform == destructibles[i].DestructibleItems[j])
                        {
                            groupDestroyedTargets[i]++;
                            ConditionChanged();
                        }
                    }
                }

                // In per-group mode completion is re-checked after every kill event, even one that
                // matched no target.
                bool complete = true;
                for (int i = 0; i < destructibles.Length; i++)
                {
                    complete = groupDestroyedTargets[i] < groupRequiredTargets[i] ? false : complete;
                }
                if (complete)
                {
                    TargetsDestroyed();
                }
            }
            else
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    if (targetTransform == targets[i])
                    {
                        destroyedTargets++;

                        ConditionChanged();
                        // After success the handler is detached by TargetsDestroyed, so later
                        // kills do not raise success again.
                        if (destroyedTargets >= requiredTargets)
                        {
                            TargetsDestroyed();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removing the kill handler first makes success fire once; the global handler runs before the
    /// condition's own.
    /// </summary>
    private void TargetsDestroyed()
    {
        EventManager.OnEnemyKilled -= OnTargetKilled;
        if (GlobalConditionSuccess != null) GlobalConditionSuccess();
        if (ConditionSuccess != null) ConditionSuccess();
    }

    /// <summary>
    /// One progress line per group in per-group mode, otherwise a single line.
    /// </summary>
    public override int GetConditionAmount()
    {
        return useSeperateRequiredTargets ? destructibles.Length : 1;
    }

    public override List<string> GetPrefixes()
    {
        List<string> prefixes = new List<string>();
        if (useSeperateRequiredTargets)
        {
            for (int i = 0; i < destructibles.Length; i++)
            {
                string prefix = string.Empty;
                // The label prefers the localized ID, then the plain description, and falls back
                // to the generic localized objective text; the first two get a trailing space.
                if (!string.IsNullOrEmpty(destructibles[i].LocalisedID))
                {
                    prefix = ScriptLocalization.Get(destructibles[i].LocalisedID) + " ";
                }
                if (!string.IsNullOrEmpty(destructibles[i].Description) && string.IsNullOrEmpty(prefix))
                {
                    prefix = destructibles[i].Description + " ";
                }
                if (string.IsNullOrEmpty(prefix))
                {
                    prefix = ScriptLocalization.Get("Objectives/Destroy Targets Objective");
                }
                prefixes.Add(prefix);
            }
        }
        else
        {
            // In total mode only the first group supplies the label.
            string prefix = string.Empty;
            if (destructibles.Length > 0)
            {
                if (!string.IsNullOrEmpty(destructibles[0].LocalisedID))
                {
                    prefix = ScriptLocalization.Get(destructibles[0].LocalisedID) + " ";
                }
                if (!string.IsNullOrEmpty(destructibles[0].Description) && string.IsNullOrEmpty(prefix))
                {
                    prefix = destructibles[0].Description + " ";
                }
            }
            if (string.IsNullOrEmpty(prefix))
            {
                prefix = ScriptLocalization.Get("Objectives/Destroy Targets Objective");
            }
            prefixes.Add(prefix);
        }
        return prefixes;
    }

    public override List<string> GetSuffix()
    {
        List<string> suffixes = new List<string>();
        if (useSeperateRequiredTargets)
        {
            // Loops over groupRequiredTargets but also indexes groupDestroyedTargets, so both
            // arrays must be at least as long.
            for (int i = 0; i < groupRequiredTargets.Length; i++)
            {
                string color = groupDestroyedTargets[i] >= groupRequiredTargets[i] ? "<color=green>" : "<color=orange>";
                // Counts are clamped for display, e.g. 5 destroyed of 3 shows green 3/3; below the
                // requirement the text is orange.
                suffixes.Add(color + Mathf.Min(groupDestroyedTargets[i], groupRequiredTargets[i]) + "/" + groupRequiredTargets[i] + "</color>");
            }
        }
        else
        {
            string color = destroyedTargets >= requiredTargets ? "<color=green>" : "<color=orange>";
            suffixes.Add(color + Mathf.Min(destroyedTargets, requiredTargets) + "/" + requiredTargets + "</color>");
        }
        return suffixes;
    }
}
