/*
 * Wraps another ObjectiveCondition so that its global success and fail events drive this
 * condition's own ConditionSuccess and ConditionFail, while row count, update callback and text
 * are all forwarded to the wrapped condition.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalCondition : ObjectiveCondition 
{
	private readonly ObjectiveCondition globalCondition;

	public GlobalCondition(ObjectiveCondition _globalCondition)
	{
		globalCondition = _globalCondition;
	}

	public override void Begin ()
	{
		// Delegate fields are combined by value, so only the handlers already attached to
		// ConditionSuccess and ConditionFail when Begin runs are relayed; set them before Begin.
		globalCondition.GlobalConditionSuccess += ConditionSuccess;
		globalCondition.GlobalConditionFail += ConditionFail;
		base.Begin ();
	}

	public override void Stop ()
	{
		globalCondition.GlobalConditionSuccess -= ConditionSuccess;
		globalCondition.GlobalConditionFail -= ConditionFail;
		base.Stop ();
	}

	// The objective list shows the relayed condition's rows and progress.
	public override void SetConditionUpdatedCallback(System.Action<int> cb, int index)
	{
		globalCondition.SetConditionUpdatedCallback(cb, index);
	}

	public override int GetConditionAmount()
	{
		return globalCondition.GetConditionAmount();
	}

	public override List<string> GetPrefixes()
	{
		return globalCondition.GetPrefixes();
	}

	public override List<string> GetSuffix()
	{
		return globalCondition.GetSuffix();
	}
}
