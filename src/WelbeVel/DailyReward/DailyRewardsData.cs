/*
 * Holds fixed per-day rewards and a pool of random rewards, turns them into save records, and
 * resolves records back to their assets. GenerateRewards builds the records, GetReward finds an
 * asset by a record's id, and ClaimReward hands a record to that asset and marks it collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WelbeVel.DailyReward
{    
    [CreateAssetMenu(fileName = "Daily Rewards Data", menuName = "WelbeVel/Daily Rewards Data")]
    [Serializable]
    public class DailyRewardsData : ScriptableObject
    {
        public List<RewardBase> Days = new List<RewardBase>();
        public List<RewardBase> RandomRewards = new List<RewardBase>();

        public virtual GeneratedRewardSaveData[] GenerateRewards(int day, int total)
        {
            List<GeneratedRewardSaveData> datas = new List<GeneratedRewardSaveData>();
            // Only existing days are read: with 7 days, day 5 and total 3, indices 5 and 6 are
            // used.
            for (int i = day;i< Mathf.Min(day + total, Days.Count);i++)
            {
                if (Days[i].CanGenerateRewards())
                {
                    datas.Add(Days[i].GenerateRewards());
                }
            }
            List<GeneratedRewardSaveData> RandomRewardDatas = new List<GeneratedRewardSaveData>();
            // Random rewards fill every place the fixed days left empty, including days skipped by
            // CanGenerateRewards; in the example above one random reward is added.
            for (int i = datas.Count;i< total;i++)
            {
                int index = Mathf.Min(UnityEngine.Random.Range(0, RandomRewards.Count),RandomRewards.Count-1);
                RandomRewardDatas.Add(RandomRewards[index].GenerateRewards());
            }
            // Only the random part is sorted, ascending by priority, and it stays after the fixed
            // days.
            RandomRewardDatas = RandomRewardDatas.OrderBy(x => x.RewardPriority).ToList();
            datas.AddRange(RandomRewardDatas);
            return datas.ToArray();
        }

        public virtual RewardBase GetReward(GeneratedRewardSaveData saveData)
        {
            if (saveData!= null)
            {
                return GetReward(saveData.id);
            }
            return null;
        }

        public virtual RewardBase GetReward(string id)
        {
            // Days is searched first, so an id present in both lists resolves to the day reward.
            RewardBase reward = Days.Find(a => a.id == id);
            if (reward == null)
            {
                reward = RandomRewards.Find(a => a.id == id);
            }
            return reward;
        }

        public virtual void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            if (data.State != RewardState.Collected)
            {
                RewardBase reward = GetReward(data);
                if (reward!=null)
                {
                    reward.ClaimReward(data, UIWorldPos, callBack.Invoke);
                }
                // Set right after the asset's claim starts, before its delayed callback, and also
                // when no asset matches, in which case the callback is never called.
                data.State = RewardState.Collected;
            }
        }
    }
}
