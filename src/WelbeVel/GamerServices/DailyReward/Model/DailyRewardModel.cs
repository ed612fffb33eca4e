/*
 * Holds the daily reward state: the day counter, maximum days, reset rules, check time and last
 * reward time. It also keeps a claimed flag for each day, stored as XML in SecurePlayerPrefs under
 * "claimedRewards". The static OnRewardClaimed event is shared by all instances, so a claim made
 * through one makes every subscribed instance reload the flags from storage.
 */
using System;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.GamerServices.DailyReward.Model {
    [Serializable]
    public class DailyRewardModel : IDailyRewardModel {
        private int currentDay;
        private int maxDays;
        private bool resetAfterAbsence;
        private bool resetAfterMaxDays;

        private DateTime secureTime;
        private DateTime lastRewardedTime;


        public static Action OnRewardClaimed;
        bool[] claimedRewards;


        public DailyRewardModel() {
        }

        //To Lunch in Game
        public void Init() {
            OnRewardClaimed += UpdateRewards;
            // Subscribing first means the event raised in LoadData reloads this instance too, so
            // the flags are read twice on start.
            LoadData();
        }

        void OnDisable() {
            OnRewardClaimed -= UpdateRewards;
        }


        protected void UpdateRewards() {
             // When nothing is stored, the array starts all false at the current maxDays length,
             // and ClaimReward resizes it if MaxDays changes later.
             claimedRewards =
             SerializeToString.XmlDeserializeFromString<bool[]>(SecurePlayerPrefs.GetString("claimedRewards",string.Empty)) ??
                 new bool[maxDays];
        }

        public void LoadData() {
            UpdateRewards();
            if (OnRewardClaimed != null)
                OnRewardClaimed();
        }

        #region IDailyRewardModel implementation

        public int CurrentDay { get { return currentDay; } set { currentDay = value; } }

        public int MaxDays { get { return maxDays; } set { maxDays = value; } }

        public DateTime SecureTime { get { return secureTime; } set { secureTime = value; } }

        public DateTime LastRewardedTime { get { return lastRewardedTime; } set { lastRewardedTime = value; } }

        public bool ResetAfterAbscence { get { return resetAfterAbsence; } set { resetAfterAbsence = value; } }

        public bool ResetAfterMaxDays { get { return resetAfterMaxDays; } set { resetAfterMaxDays = value; } }

        public void Reset() {
            currentDay = 0;
            lastRewardedTime = DateTime.MinValue;
            // The claimed days start over as well.
            claimedRewards = new bool[maxDays];
            SecurePlayerPrefs.SetString("claimedRewards", SerializeToString.XmlSerializeToString(claimedRewards));

            resetAfterAbsence = false;
            resetAfterMaxDays = false;
        }

        public virtual void ClaimReward(int index) {
            if (claimedRewards == null) { claimedRewards = new bool[maxDays]; }
            // Array.Resize keeps existing flags and either pads with false or drops entries past
            // maxDays. An index past the end is ignored, but the array is still saved.
            if (claimedRewards.Length != maxDays) { Array.Resize(ref claimedRewards, maxDays); }
            if (index < claimedRewards.Length) { claimedRewards[index] = true; }
            SecurePlayerPrefs.SetString("claimedRewards", SerializeToString.XmlSerializeToString(claimedRewards));
            if (OnRewardClaimed != null)
                OnRewardClaimed();
        }

        public virtual bool RewardClaimed(int index) {
            // With no array loaded, every day reads as unclaimed.
            if (claimedRewards == null) return false;
            return claimedRewards[index];
        }
        #endregion



    }

    [Serializable]
    public class RewardModel {
        public string Name;
        public int Amount;
        public string ShipName;
        public RewardType RewardType;
    }
}
