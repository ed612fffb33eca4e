/*
 * Saved gem mine state: an expiry time in UTC ticks, an active flag, a gem type per slot and a
 * notification id, stored as XML under one secure prefs key.
 */
using System;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
	[Serializable]
	public class GemMineSaveData
	{
		public long Time;
		public bool Active;
		public int[] Gems;
		public int PushNotificationId = -1;

		public virtual void GenerateGems(int maxGemsTypes, int amount, bool reset = false)
		{
			if (Gems == null || reset)
			{
				Gems = new int[amount];
				for (int i = 0; i < amount; i++)
				{
					Gems[i] = Mathf.Min(UnityEngine.Random.Range(0, maxGemsTypes), maxGemsTypes - 1);
				}
			}
			else if (Gems.Length != amount)
			{
				int lastLength = Gems.Length;
				Array.Resize(ref Gems, amount);
				// Keeps the existing types when only the size changes but refills from the old
				// last index, so 3 gems resized to 5 rerolls indices 2 to 4.
				for (int i = Mathf.Max(lastLength - 1, 0); i < amount; i++)
				{
					Gems[i] = Mathf.Min(UnityEngine.Random.Range(0, maxGemsTypes), maxGemsTypes - 1);
				}
			}
		}

		public void SetActive(double MaxHours)
		{
			Active = true;
			// The expiry is the protected UTC time plus MaxHours, for example 24 hours ahead.
			Time = ProtectedTime.GetUTCTime().AddHours(MaxHours).Ticks;
		}

		public static GemMineSaveData Load()
        {
			return SecurePlayerPrefs.GetString("GemMineData", string.Empty)
                .XmlDeserializeFromString<GemMineSaveData>() ?? new GemMineSaveData();
		}

		public static void Save(GemMineSaveData gemMineSaveData = null)
        {
			// With no argument, the stored data is reloaded and written back.
			if(gemMineSaveData == null)
            {
				gemMineSaveData = Load();
			}

			SecurePlayerPrefs.SetString("GemMineData", gemMineSaveData.XmlSerializeToString());
		}
	}
}
