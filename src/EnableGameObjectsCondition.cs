/*
 * Objective condition that switches on a set of scene objects when it begins and succeeds when
 * MissionEvents raises its clear event between Begin and Stop.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class EnableGameObjectsCondition : ObjectiveCondition 
{
	GameObject[] enableGameObjects;

	public readonly string ObjectiveDescriptionKey;

	public EnableGameObjectsCondition(GameObject[] _enableGameObjects, string objectiveDescriptionKey)
	{
		enableGameObjects = _enableGameObjects;
		ObjectiveDescriptionKey = objectiveDescriptionKey;
	}

	public override void Begin()
	{
		base.Begin ();

		// Every entry must be non-null; objects are only activated here, and Stop leaves them
		// active.
		for (int i = 0; i < enableGameObjects.Length; i++) 
		{
			enableGameObjects [i].SetActive (true);
		}

		MissionEvents.OnClearEnableGameObjectsCondition += OnClearEnableGameObjectsCondition;

	}

	public override void Stop ()
	{
		base.Stop ();
		MissionEvents.OnClearEnableGameObjectsCondition -= OnClearEnableGameObjectsCondition;
	}

	void OnClearEnableGameObjectsCondition ()
	{
		ConditionSuccess ();
	}

	public override List<string> GetPrefixes () 
	{
		return new List<string>{ObjectiveDescriptionKey};
	}

	public override List<string> GetSuffix () 
	{
		// A single empty suffix pairs with the single prefix, so the row carries no progress text.
		return new List<string>{ string.Empty };
	}

}
