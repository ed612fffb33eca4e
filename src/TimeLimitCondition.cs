/*
 * Countdown condition: Begin resets the remaining time to the limit, and each UpdateCondition call
 * subtracts Time.deltaTime, so it is meant to run once per frame. On reaching zero it raises
 * success or failure according to successOnZero. GetSuffix formats the remaining time as mm:ss for
 * the objective row.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class TimeLimitCondition : ObjectiveCondition
{
	protected readonly float timeLimit;
	protected readonly bool successOnZero;
	protected float remainingTime;
	
	public TimeLimitCondition(float _timeLimit, bool _successOnZero) {
		timeLimit = _timeLimit;
		successOnZero = _successOnZero;
	}
	
	public float RemainingTime {
		get {
			return remainingTime;
		}
	}
	
	public override void Begin () {
		remainingTime = timeLimit;

		base.Begin();
	}
	
	public override void Stop () {
		base.Stop();
	}
	
	public override void UpdateCondition () {
		base.UpdateCondition();

		remainingTime -= Time.deltaTime;
		if (remainingTime <= 0) {
			// Global listeners are notified before local ones, and the time is clamped to 0 before
			// ConditionChanged updates the UI.
			if (successOnZero)
			{
				if (GlobalConditionSuccess != null)
				{
					GlobalConditionSuccess();
				}
			}
			else if (GlobalConditionFail != null)
			{
                GlobalConditionFail();
            }

			if (successOnZero)
			{
				if (ConditionSuccess != null)
				{
					ConditionSuccess();
				}
			}
			else if (ConditionFail != null)
			{
                ConditionFail();
            }
			
			remainingTime = 0;
		}
		
		ConditionChanged ();
	}
	
	public override List<string> GetPrefixes () {
		return new List<string> {ScriptLocalization.Get("Objectives/Time Limit Objective")};
	}
	
	public override List<string> GetSuffix () {
		List<string> result = new List<string> ();

		string doubleZeroFormat;

		System.DateTime dt = new System.DateTime ();
		// The cast drops the fraction, so 75.9 s shows 01:15 in orange, and below 15 s the text
		// turns red.
		dt = dt.AddSeconds ((long)RemainingTime);
		if (RemainingTime < 15) 
		{
			doubleZeroFormat = " <color=red>" + string.Format ("{0:D2}:{1:D2}", dt.Minute, dt.Second) + "</color>";
		} 
		else 
		{
			doubleZeroFormat = " <color=orange>" + string.Format ("{0:D2}:{1:D2}", dt.Minute, dt.Second) + "</color>";
		}

		result.Add (doubleZeroFormat);

		return result;
	}
}
