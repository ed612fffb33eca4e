/*
 * Records each transform that enters the child trigger as having reached the convoy destination
 * and reports it through TargetsReachedDestinationChanged, while kill counting and difficulty
 * setup come from MissionDestructibles.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConvoyObjective : MissionDestructibles
{
	TriggerObject waypoint;

	public System.Action<Transform> TargetsReachedDestinationChanged;

	private List<Transform> completedTargets = new List<Transform>();

	protected override void OnEnable()
	{
		base.OnEnable ();
		// Subscribes on every enable; OnDisable removes the handler again.
		waypoint = GetComponentInChildren<TriggerObject>();

		if (waypoint != null)
		{
			waypoint.OnTransformEnterEvent += TriggerEnterEvent;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
		if (waypoint != null)
		{
			waypoint.OnTransformEnterEvent -= TriggerEnterEvent;
		}
	}

	void TriggerEnterEvent(Transform item)
	{
		// A transform that enters the trigger again is ignored, so listeners hear about each item
		// at most once.
		if (completedTargets.Contains (item)) 
		{
			return;
		}

		completedTargets.Add (item);

		if (TargetsReachedDestinationChanged != null)
		{
			TargetsReachedDestinationChanged(item);
		}


	}
}
