using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reports each transform entering the child TriggerObject once, however many times it re-enters.
/// </summary>
public class ConvoyObjective : MissionDestructibles
{
	TriggerObject waypoint;

	public System.Action<Transform> TargetsReachedDestinationChanged;

	private List<Transform> completedTargets = new List<Transform>();

	protected override void OnEnable()
	{
		base.OnEnable ();
		// Re-subscribes on every enable without removing the handler, so re-enabling adds another
		// subscription.
		waypoint = GetComponentInChildren<TriggerObject>();

		if (waypoint != null)
		{
			waypoint.OnTransformEnterEvent += TriggerEnterEvent;
		}
	}

	void TriggerEnterEvent(Transform item)
	{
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
