/*
 * Turns a stored end timestamp in ticks into the remaining time and fractions of a MaxHours
 * window, with the clock shifted by CheatMinutes. The values refresh only when UpdateTime is
 * called.
 */
using System;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
	public class TimeInfo
	{
		public TimeInfo(long savedTime, double maxHours)
		{
			MaxHours = maxHours;
			SavedTime = savedTime;
		}

		public long RemainingTime { get; protected set; }
		public double NormalizedTime { get; protected set; }
		public double NormalizedTimeInvert { get { return -NormalizedTime + 1; } }
		public TimeSpan TimeSpan { get { return new TimeSpan(RemainingTime); } }

		public long SavedTime { get; protected set; }
		public double CheatMinutes;
		public double MaxHours;

		public void UpdateTime()
		{
			RemainingTime = Math.Max(SavedTime - ProtectedTime.GetUTCTime().AddMinutes(CheatMinutes).Ticks, 0);
			// With MaxHours 24 and 6 hours left this gives 0.25, so NormalizedTimeInvert is 0.75.
			NormalizedTime = ((double)RemainingTime / (double)TimeSpan.FromHours(MaxHours).Ticks);
		}
	}
}
