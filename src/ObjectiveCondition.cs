/*
 * Base for mission objective conditions: Begin marks it active, Stop marks it complete and
 * inactive, and subclasses raise ConditionSuccess, ConditionFail and their Global counterparts
 * themselves. A UI callback set through SetConditionUpdatedCallback is called with the stored
 * index whenever a subclass calls ConditionChanged, and GetConditionAmount, GetPrefixes and
 * GetSuffix supply the objective's rows.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ObjectiveCondition 
{
	protected bool _active;
	protected bool _complete;

	public bool Active
	{
		get
		{
			return _active;
		}
	}
	
	public bool Complete
	{
		get
		{
			return _complete;
		}
	}

	public System.Action ConditionFail;
	public System.Action ConditionSuccess;
	public System.Action GlobalConditionSuccess;
	public System.Action GlobalConditionFail;

	public System.Action<int> OnConditionUpdated;

	private int conditionIndex;

	public virtual void Awake()
	{
		OnConditionUpdated = null;
	}

	public virtual void Begin()
	{
		_active = true;
	}

	public virtual void Stop()
	{
		// Complete is set by any Stop, whether or not the condition succeeded or failed.
		_complete = true;
		_active = false;
	}

	public virtual void UpdateCondition()
	{
		if (!_active)
		{
			return;
		}
	}

	public virtual void SetConditionUpdatedCallback(System.Action<int> cb, int index)
	{
		conditionIndex = index;
		OnConditionUpdated = cb;
	}

	protected virtual void ConditionChanged()
	{
		if (OnConditionUpdated != null) 
		{
			OnConditionUpdated (conditionIndex);
		}
	}

	/// <summary>
	/// Returns the number of instances of this condition type (used in groups)
	/// </summary>
	/// <returns>The condition amount.</returns>
	public virtual int GetConditionAmount()
	{
		return 1;
	}

	public virtual List<string> GetPrefixes()
	{
		return new List<string>();
	}

	public virtual List<string> GetSuffix()
	{
		return new List<string>();
	}

}
