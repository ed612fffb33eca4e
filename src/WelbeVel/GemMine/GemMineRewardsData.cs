/*
 * Asset holding the ordered day rewards and a random reward pool, and turning them into a saved
 * reward set. GenerateRewards takes the day entries from the given day onward that agree to
 * generate, pads to the requested total with entries from the pool sorted by priority, and returns
 * them. GetReward maps a saved entry back to its definition by id, and ClaimReward hands the entry
 * to that definition and marks it collected.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace WelbeVel.GemMine
{
    [Serializable]
    [CreateAssetMenu(fileName = "GemMine Rewards", menuName = "WelbeVel/GemMine Rewards", order = 1)]
    public class GemMineRewardsData : ScriptableObject
    {
        public List<GemMineRewardBase> Days = new List<GemMineRewardBase>();

        public List<GemMineRewardBase> RandomRewards = new List<GemMineRewardBase>();

        public virtual GeneratedRewardSaveData[] GenerateRewards(int day, int total)
        {
            List<GeneratedRewardSaveData> generatedRewards = new List<GeneratedRewardSaveData>();
            // With day 1, total 4 and three Days entries, indices 1 and 2 are visited; if both
            // generate, two random entries fill the rest. A day at or past the bound adds no day
            // rewards.
            for (int i = day; i < Mathf.Min(total, Days.Count); i++)
            {
                if (Days[i].CanGenerateRewards())
                {
                    generatedRewards.Add(Days[i].GenerateRewards());
                }
            }

            List<GeneratedRewardSaveData> randomFill = new List<GeneratedRewardSaveData>();
            for (int i = generatedRewards.Count; i < total; i++)
            {
                // Integer Random.Range excludes its upper bound, and Min clamps the result to the
                // last index.
                int randomIndex = Mathf.Min(UnityEngine.Random.Range(0, RandomRewards.Count), RandomRewards.Count - 1);
                randomFill.Add(RandomRewards[randomIndex].GenerateRewards());
            }

            // Only the random part is sorted, ascending by RewardPriority, so day rewards stay
            // first and keep their order.
            randomFill = randomFill.OrderBy(x => x.RewardPriority).ToList();

            generatedRewards.AddRange(randomFill);

            return generatedRewards.ToArray();
        }

        public virtual GemMineRewardBase GetReward(GeneratedRewardSaveData saveData)
        {
            if (saveData != null)
            {
                return GetReward(saveData.id);
            }
            return null;
        }
        public virtual GemMineRewardBase GetReward(string id)
        {
            // Days is searched first, so an id found in both lists resolves to the day reward.
            GemMineRewardBase reward = Days.Find(a => a.id == id);
            if (reward == null)
            {
                reward = RandomRewards.Find(a => a.id == id);
            }
            return reward;
        }
        public virtual void ClaimReward(GeneratedRewardSaveData data,
            Vector3 UIWorldPos, System.Action callBack)
        {
            // Entries already collected are skipped, so a repeated claim does nothing.
            if (data.State != RewardState.Collected)
            {
                GemMineRewardBase reward = GetReward(data);
                if (reward != null)
                {
                    reward.ClaimReward(data, UIWorldPos, () => callBack());
                }
                // Marked Collected immediately, even when no reward matches the id. In that case
                // the callback runs at once.
                data.State = RewardState.Collected;
                if (reward == null) callBack();
            }
        }
    }
}
