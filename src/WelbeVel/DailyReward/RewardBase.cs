/*
 * Abstract base for every daily reward asset: it exposes a serialized id, default display values
 * of scale 1, no icon and an empty name, and per-record accessors that fall back to those
 * defaults. Subclasses decide whether they can generate, how a record is rolled and what claiming
 * does.
 */
using System;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public abstract class RewardBase : ScriptableObject
    {
        [SerializeField]
        [UniqueIdentifier]
        protected string _id;

        /// <summary>
        /// DailyRewardsData matches saved records to assets by this value, taking the first asset
        /// found.
        /// </summary>
        public virtual string id
        {
            get
            {
                return _id;
            }
        }

        [SerializeField]
        public virtual float ImageScale
        {
            get
            {
                return 1;
            }
        }


        public virtual Sprite Icon
        {
            get
            {
                return null;
            }
        }

        public virtual string Name
        {
            get
            {

                return string.Empty;
            }
        }

        public abstract bool CanGenerateRewards();

        public virtual string GetItemAmount(GeneratedRewardSaveData data)
        {
            // Read from the record rather than the asset, so each generated reward shows its own
            // roll.
            return data.ItemAmount.ToString();
        }

        public virtual Sprite GetIcon(GeneratedRewardSaveData data)
        {
            return Icon;
        }

        public virtual string GetName(GeneratedRewardSaveData data)
        {
            return Name;
        }


        public abstract GeneratedRewardSaveData GenerateRewards();

        public abstract void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callback);
    }
}
