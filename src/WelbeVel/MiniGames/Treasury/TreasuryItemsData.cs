/*
 * Holds designer-set chests and reward items plus a persisted list of chest records, stored as XML
 * in SecurePlayerPrefs under SaveId. Load runs from OnEnable and, when the list is null, from
 * several getters; every Load and Save fires OnChanged. GetNewFixed only builds records, and
 * callers store them by adding them and calling Save. UnlockTreasure starts a chest's timer, and
 * OpenTreasure removes a record and hands it to an overridable opening step.
 * AssignValuesToRewardTypes splits a gold budget across reward items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;


namespace WelbeVel.MiniGames.Treasury
{
	[Serializable]
	[CreateAssetMenu(fileName ="Treasury Item", menuName ="WelbeVel/Treasury Item", order = 1)]
	public class TreasuryItemsData : ScriptableObject
	{
		/// <summary>
		/// Storage key for the record list; two assets with the same SaveId read and write the same
		/// saved data.
		/// </summary>
		public string SaveId = "TreasureChestData";

		public const float GemPerSecondRatio = 7200;

		/// <summary>
		/// Limit checked by SlotsFull against the number of records marked SlotOnly.
		/// </summary>
		public int MaxSlots = 4;

		[Space]
		public List<TreasureChest> TreasureChest = new List<TreasureChest>();
		public List<TreasureItem> TreasuryItems = new List<TreasureItem>();

		/// <summary>
		/// Null until Load runs; several methods call Load first when it is still null.
		/// </summary>
		public List<TreasureInfoSaveData> TreasureSaveData { get; set; }

		public Action OnChanged;


		/// <summary>
		/// Get Random
		/// </summary>
		public TreasureInfoSaveData GetNewRandom(bool slotOnly, bool save, float multiplier = 1)
		{
			// Random.Range with int arguments excludes the maximum, so the index falls in
			// 0..Count-1; the chest list must not be empty, or indexing throws.
			int chestIndex = (int)Mathf.Floor(UnityEngine.Random.Range(0, TreasureChest.Count));
			TreasureInfoSaveData treasureInfoSaveData = GetNewFixed(TreasureChest[chestIndex].Id, slotOnly);
			if(TreasureSaveData == null) Load();
			// When save is false, the record is returned without being stored.
			if (save)
			{
				TreasureSaveData.Add(treasureInfoSaveData);
				if (save) Save();
			}
			return treasureInfoSaveData;
		}

		/// <summary>
		/// Get a new fixed item from the treasury based on the id
		/// </summary>
		public TreasureInfoSaveData GetNewFixed(string id, bool slotOnly, int customLevel = -1)
		{
			// Only builds the record; it is neither added to TreasureSaveData nor saved.
			TreasureInfoSaveData treasureInfoSaveData = new TreasureInfoSaveData();
			{
				treasureInfoSaveData.TreasureChestId = id;
				treasureInfoSaveData.SlotOnly = slotOnly;
			}

			return treasureInfoSaveData;
		}

		/// <summary>
		/// Splits a gold budget across rewards and returns the accepted ones, with items of the
		/// same type merged.
		/// </summary>
		List<TreasureItem> AssignValuesToRewardTypes(List<TreasureItem> rewards, int gold)
		{
			int count = rewards.Count;
			bool earlyExit = false;

			List<TreasureItem> acceptedRewards = new List<TreasureItem>();


			//Get fixed value (item that doesnt require specific amount)
			for (int i = 0; i < count; i++)
			{
				// An item with a positive fixed value takes that value from the budget and gets
				// AssignValue(0); a budget of 1000 with a fixed value of 300 leaves 700. Once the
				// budget reaches zero, all remaining items are dropped.
				if (rewards[i].GetFixedValue() > 0)
				{
					acceptedRewards.Add(rewards[i]);
					gold -= rewards[i].GetFixedValue();
					rewards[i].AssignValue(0);

					if (gold <= 0)
					{
						earlyExit = true;
						break;
					}
				}
			}

			if (!earlyExit)
			{
				// The share-based items are the rewards not already accepted as fixed.
				List<TreasureItem> list = rewards.FindAll((x) => { return !acceptedRewards.Contains(x); });

				count = list.Count;

				for (int i = 0; i < count; i++)
				{
					int amount;
					if (i + 1 < count)
					{
						// Every item but the last draws a random amount between 2 and budget times
						// its Cap; a budget of 700 with a Cap of 0.5 draws in 2..350.
						amount = Mathf.RoundToInt(UnityEngine.Random.Range(2f, gold * list[i].Cap));
						// gold is the budget left after earlier items; if it is already spent, the
						// loop stops and this item and later ones are left out.
						if (gold <= 0)
						{
							earlyExit = true;
							break;
						}
					}
					else
					{
						// The last item takes whatever budget is left.
						amount = gold;
					}

					// The budget shrinks by what AssignValue returns, not by the item's resulting
					// Amount; GemTreasure returns its full input while converting it to gems.
					gold -= list[i].AssignValue(amount);
					acceptedRewards.Add(list[i]);
				}
			}

			count = acceptedRewards.Count;
			for (int i = 0; i < count; i++)
			{
				TreasureItem reward = acceptedRewards[i];
				for (int j = i + 1; j < count; j++)
				{
					TreasureItem other = acceptedRewards[j];
					// Later items of the same runtime type are folded into the earlier one when
					// Duplicate returns true; j-- keeps the following item from being skipped
					// after the removal.
					if (reward.GetType() == other.GetType())
					{
						if (reward.Duplicate(other))
						{
							acceptedRewards.RemoveAt(j);
							count = acceptedRewards.Count;
							j--;
						}
					}
				}
			}

			return acceptedRewards;
		}

		public TreasureChest GetTreasureChest(string id)
		{
			return TreasureChest.Find(a => a.Id == id);
		}

		public TreasureChest GetTreasureChest(TreasureInfoSaveData treasureInfo)
		{
			if (treasureInfo == null) return null;
			return GetTreasureChest(treasureInfo.TreasureChestId);
		}

		public TreasureChest GetTreasureChest(int index)
		{
			if (TreasureChest.Count == 0) return null;
			// With three chests, 7 becomes 2 and -1 becomes 0.
			index = Mathf.Clamp(index, 0, TreasureChest.Count - 1);
			return TreasureChest[index];
		}

		public TreasureItem GetTreasuryItem(int index)
		{
			if (TreasuryItems.Count == 0) return null;
			index = Mathf.Clamp(index, 0, TreasuryItems.Count - 1);
			return TreasuryItems[index];
		}

		public virtual List<TreasureInfoSaveData> GetSavedSlotOnlyTreasureSlots()
		{
			if (TreasureSaveData == null) Load();
			return TreasureSaveData.FindAll((a) => { return a.SlotOnly; });
		}

		/// <summary>
		/// Returns the positions of slot-only records in TreasureSaveData, not the records
		/// themselves.
		/// </summary>
		public virtual List<int> GetSavedSlotOnlyTreasureIndex()
		{
			if (TreasureSaveData == null) Load();
			List<int> list = new List<int>();

			for (int i = 0; i < TreasureSaveData.Count; i++)
			{
				if (TreasureSaveData[i].SlotOnly)
					list.Add(i);
			}

			return list;
		}

		public virtual void UnlockTreasure(TreasureInfoSaveData treasureInfo, bool disableTimeLimit = false)
		{
			treasureInfo.Unlocking = true;
			if (!disableTimeLimit)
			{
				TreasureChest chest = GetTreasureChest(treasureInfo.TreasureChestId);
				// The chest id must match a configured chest. The deadline is the current UTC time
				// plus the chest's WaitTime in seconds, stored as ticks.
				treasureInfo.RemainingTime = ProtectedTime.GetUTCTime().AddSeconds(chest.WaitTime).Ticks;
			}
			// Saves even when disableTimeLimit leaves RemainingTime unchanged.
			Save();
		}

		public virtual List<TreasureItem> OpenTreasure(string id)
		{
			// Reads TreasureSaveData without loading it first, so it relies on OnEnable or an
			// earlier Load. Only the first matching record is taken, and its removal is not saved
			// here.
			int index = TreasureSaveData.FindIndex((a) => { return a.TreasureChestId == id; });
			if (index != -1)
			{
				TreasureInfoSaveData info = TreasureSaveData[index];
				TreasureSaveData.RemoveAt(index);
				return OpenTreasure(info);
			}
			return null;
		}

		public virtual List<TreasureItem> OpenTreasure(TreasureInfoSaveData treasureInfo)
		{
			// The base version opens nothing and returns null; subclasses override it to produce
			// rewards.
			return null;
		}

		public virtual bool SlotsFull()
		{
			// If the list has not been loaded, the slots are never reported full.
			if (TreasureSaveData == null) return false;

			int count = 0;
			for (int i = 0; i < TreasureSaveData.Count; i++)
			{
				if (TreasureSaveData[i].SlotOnly) count++;
			}

			// With MaxSlots at 4, four slot-only records count as full.
			return count >= MaxSlots;
		}

		[ContextMenu("Get Random Treasure")]
		TreasureInfoSaveData GetRandomTreasure()
		{
			return GetNewRandom(true, true);
		}

		[ContextMenu("Get Normal Treasure")]
		TreasureInfoSaveData GetNormalTreasure()
		{
			// Inspector menu helper that adds a chest record by fixed id and saves; it needs
			// TreasureSaveData already loaded.
			var data = GetNewFixed("Normal", true, -1);
			TreasureSaveData.Add(data);
			Save();
			return data;
		}

		[ContextMenu("Get Epic Treasure")]
		TreasureInfoSaveData GetEpicTreasure()
		{
			var data = GetNewFixed("Epic", true, -1);
			TreasureSaveData.Add(data);
			Save();
			return data;
		}

		[ContextMenu("Get Legendary Treasure")]
		TreasureInfoSaveData GetLegendaryTreasure()
		{
			var data = GetNewFixed("Legendary", true, -1);
			TreasureSaveData.Add(data);
			Save();
			return data;
		}

		protected virtual void OnEnable()
		{
			Load();
		}

		#region READ&WRITE

		public List<TreasureInfoSaveData> Load()
		{
			// A null result from deserialization is replaced by an empty list, so callers can Add
			// without a null check.
			TreasureSaveData = SerializeToString.XmlDeserializeFromString<List<TreasureInfoSaveData>>(SecurePlayerPrefs.GetString(SaveId, string.Empty)) ?? new List<TreasureInfoSaveData>();
			if (OnChanged != null) OnChanged();
			return TreasureSaveData;
		}

		public void Save()
		{
			SecurePlayerPrefs.SetString(SaveId, SerializeToString.XmlSerializeToString(TreasureSaveData));
			if (OnChanged != null) OnChanged();
		}

		#endregion
	}
}
