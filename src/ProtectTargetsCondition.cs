/*
 * Tracks protected targets gathered from one or more MissionDestructibles groups: it fails as soon
 * as the alive count drops below requiredAliveTargets and, for ConvoyObjective groups, succeeds
 * when that many targets reach the destination. Kills arrive from EventManager while active, and
 * the UI row shows the first group's name with a capped alive/required count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;

public class ProtectTargetsCondition : ObjectiveCondition
{
	protected Transform[] targets;
	public readonly uint requiredAliveTargets;

	uint destinationReachedTargets;

	public uint aliveTargets
	{
		get;
		protected set;
	}

	public uint DestinationReachedTargets
	{
		get 
		{
			return destinationReachedTargets;
		}
	}

	public readonly MissionDestructibles[] destructibles;

	int groupAmount;

	/// <summary>
	/// The alive count reflects the groups' state at construction, and convoy subscriptions are
	/// made here rather than in Begin; Stop removes them.
	/// </summary>
	public ProtectTargetsCondition(MissionDestructibles[] _destructibles, uint _requiredTargets)
	{
		requiredAliveTargets = _requiredTargets;
		List<Transform> temp = new List<Transform>();
		uint destroyedTargets = 0;
		for (int i = 0; i < _destructibles.Length; i++) 
		{
			destroyedTargets += _destructibles [i].DestroyedItems;
			for (int j = 0; j < _destructibles [i].DestructibleItems.Length; j++) 
			{
				temp.Add (_destructibles [i].DestructibleItems [j]);
			}

			if (_destructibles [i] is ConvoyObjective)
			{
				ConvoyObjective convoy = _destructibles [i] as ConvoyObjective;
				convoy.TargetsReachedDestinationChanged += TargetsReachedDestination;
			}
		}

		targets = temp.ToArray();
		// Example: groups holding 3 and 2 items with 1 already destroyed give 5 targets and
		// aliveTargets 4.
		aliveTargets = (uint)targets.Length - destroyedTargets;

		destructibles = _destructibles;
		groupAmount = _destructibles.Length;
	}

	public override void Begin ()
	{
		EventManager.OnAllyKilled += OnTargetKilled;
		EventManager.OnEnemyKilled += OnTargetKilled;
		base.Begin ();

		// If earlier losses already leave too few targets, Begin reports failure at once.
		if (aliveTargets < requiredAliveTargets)
		{
			TargetsDestroyed();
		}
	}
	
	public override void Stop ()
	{
		EventManager.OnAllyKilled -= OnTargetKilled;
		EventManager.OnEnemyKilled -= OnTargetKilled;
		for (int i = 0; i < destructibles.Length; i++)
		{
			if (destructibles [i] is ConvoyObjective)
			{
				(destructibles [i] as ConvoyObjective).TargetsReachedDestinationChanged -= TargetsReachedDestination;
			}
		}
		base.Stop ();
	}

	void TargetsReachedDestination(Transform target)
	{
		// Arrivals of transforms outside this condition's targets are ignored.
		var t = targets.FirstOrDefault (x => x == target);

		if (t == null)
		{
			return;
		}

		destinationReachedTargets++;

		// Condition success, raised once when the count reaches the requirement
		if (destinationReachedTargets == requiredAliveTargets)
		{
			if (GlobalConditionSuccess != null)
			{
				GlobalConditionSuccess ();
			}
			
			if (ConditionSuccess != null)
			{
				ConditionSuccess ();
			}
		}
	}

	void OnTargetKilled(Transform targetTransform)
	{
		if (_active) 
		{
			for (int i = 0; i < targets.Length; i++) 
			{
				// Unity's overloaded null check skips destroyed targets. Example: required 3 and
				// alive 3; one kill gives 2, below 3, so failure is raised.
				if (targets[i] != null && targets [i].transform == targetTransform) 
				{
					aliveTargets--;

					ConditionChanged ();

					if (aliveTargets < requiredAliveTargets) 
					{
						TargetsDestroyed ();
					}
				}
			}
		}
	}

	void TargetsDestroyed()
	{
		EventManager.OnAllyKilled -= OnTargetKilled;
		
		// Failure goes to global listeners first, then local ones, the same order used for
		// success.
		if (GlobalConditionFail != null) 
		{
			GlobalConditionFail ();
		}

		if (ConditionFail != null)
		{
			ConditionFail ();
		}
	}

	public override int GetConditionAmount()
	{
		return groupAmount;
	}

	public override List<string> GetPrefixes () 
	{
		List<string> result = new List<string>();

		string destructibleName = string.Empty;
		// Needs at least one group; the name comes from the first group's localised ID, then its
		// Description, then a generic localised label.
		if (!string.IsNullOrEmpty(destructibles[0].LocalisedID))
		{
			destructibleName = ScriptLocalization.Get(destructibles[0].LocalisedID) + " ";
		}

		if(!string.IsNullOrEmpty(destructibles[0].Description)  && string.IsNullOrEmpty(destructibleName))
		{
			destructibleName = destructibles[0].Description + " ";
		}
		
		if (string.IsNullOrEmpty(destructibleName)) 
		{
			destructibleName = ScriptLocalization.Get("Objectives/Protect Targets Objective");
		}

		result.Add (destructibleName);

		return result;
	}

	public override List<string> GetSuffix ()
	{
		List<string> result = new List<string>();

		// Example: required 3 with 5 alive shows green 3/3, and with 2 alive it shows orange 2/3.
		string color = aliveTargets >= requiredAliveTargets ? "<color=green>" : "<color=orange>";

		result.Add (color + Mathf.Min(aliveTargets, requiredAliveTargets).ToString() + "/" + requiredAliveTargets + "</color>");

		return result;
	}
}
