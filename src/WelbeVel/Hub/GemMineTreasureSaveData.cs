/*
 * Keeps a persisted treasure counter that grants one treasure for every maxDays elapsed since a
 * stored tick timestamp, capped at MaxTreasures. The data is written as XML to SecurePlayerPrefs
 * under a single key.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
	[Serializable]
	public class GemMineTreasureSaveData
	{
		public long Time;
		public int Amount;

		[XmlIgnore]
		public double CheatTime { get; set; }
		[XmlIgnore]
		public TimeSpan RemainingTime { get; protected set; }
		[XmlIgnore]
		public float NormalizedTime { get; protected set; }


		public void ResetTime()
		{
			Time = ProtectedTime.GetUTCTime().Ticks;
			Save(this);
		}
		public void UpdateTime(int maxDays, int MaxTreasures)
		{
			var previousAmount = Amount;
			var currentTicks = ProtectedTime.GetUTCTime().AddMinutes(CheatTime).Ticks;

			//Detect time cheat!
			if (Time > currentTicks)
			{
				Debug.Log("Some one cheated the time :(");
				ResetTime();
			}

			TimeSpan calcTime = new TimeSpan(currentTicks - Time);
			// With maxDays 1 and 2.5 days elapsed, 2 treasures are added and Time moves forward 2
			// days, leaving 0.5 days of progress: RemainingTime is 0.5 days and NormalizedTime is
			// 0.5.
			var treasureCount = Mathf.Max((int)Math.Floor(calcTime.TotalDays / maxDays), 0);
			// Time advances even when Amount is already at the cap, so periods beyond the cap are
			// not banked.
			Time += System.TimeSpan.FromDays(treasureCount * maxDays).Ticks;
			Amount += treasureCount;
			Amount = Mathf.Clamp(Amount, 0, MaxTreasures);

			if (previousAmount != Amount)
				Save(this);

			RemainingTime = new TimeSpan(Time + System.TimeSpan.FromDays(maxDays).Ticks - currentTicks);
			NormalizedTime = (float)(currentTicks - Time) / (float)System.TimeSpan.FromDays(maxDays).Ticks;
		}

		public static GemMineTreasureSaveData Load()
		{
			return SecurePlayerPrefs.GetString("GemMineTreasureSaveData", string.Empty)
				.XmlDeserializeFromString<GemMineTreasureSaveData>() ?? new GemMineTreasureSaveData();
		}
		public void Save()
		{
			Save(this);
		}
		/// <summary>
		/// With no argument, the stored data is loaded and written back unchanged.
		/// </summary>
		public static void Save(GemMineTreasureSaveData TreasureSaveData = null)
		{
			if (TreasureSaveData == null)
				TreasureSaveData = Load();
			SecurePlayerPrefs.SetString("GemMineTreasureSaveData", TreasureSaveData.XmlSerializeToString());
		}
	}
}
