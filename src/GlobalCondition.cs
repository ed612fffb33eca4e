using UnityEngine;

/// <summary>
/// Relays another condition's global success or fail as its own result.
/// </summary>
public class GlobalCondition : ObjectiveCondition 
{
	private readonly ObjectiveCondition globalCondition;

	public GlobalCondition(ObjectiveCondition _globalCondition)
	{
		globalCondition = _globalCondition;
	}

	public override void Begin ()
	{
		// Subscribed before base.Begin so no relayed result is missed once active.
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
}
