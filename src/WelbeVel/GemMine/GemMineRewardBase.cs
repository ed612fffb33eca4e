/*
 * Defines the base asset for gem mine rewards, together with the serializable record of one
 * generated reward. Subclasses decide whether rewards can be generated, build a
 * GeneratedRewardSaveData and claim it. The display getters fall back to the asset's Icon and
 * Name, which are null and empty here and ignore the data argument. GetItemAmount formats
 * ItemAmount as text. ClaimGoldReward is a helper that spawns gold feedback at a UI position.
 */
using System;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.GemMine
{
    [Serializable]
    public class GeneratedRewardSaveData
    {
        public string id;
        public int ItemAmount;
        public int GoldAmount;
        public float RewardPriority;
        /// <summary>
        /// New records start Locked.
        /// </summary>
        public RewardState State = RewardState.Locked;
    }

    public abstract class GemMineRewardBase : ScriptableObject
    {
        [SerializeField, UniqueIdentifier] protected string _id;
        public virtual string id
        {
            get { return _id; }
        }

        public virtual Sprite Icon
        {
            get { return null; }
        }

        public virtual string Name
        {
            get { return string.Empty; }
        }

        public virtual string GetItemAmount(GeneratedRewardSaveData data)
        {
            // Plain integer text; for example, 15 gives "15".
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

        public abstract bool CanGenerateRewards();

        public abstract GeneratedRewardSaveData GenerateRewards();

        /// <summary>
        /// The callback parameter lets subclasses report completion after any claim animation.
        /// </summary>
        public abstract void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos , Action callback);

        protected virtual void ClaimGoldReward(GeneratedRewardSaveData data , Vector3 UIWorldPos)
        {
            // The feedback amount is GoldAmount cast to ulong; the data record itself is not
            // changed.
            FeedBackManager.spawnFeedback(new FeedBackInfo()
                .setType(FeedBackInfo.FeedBackType.Gold)
                .setStartPosition(UIWorldPos)
                .setSpeed(40)
                .setAmount((ulong)data.GoldAmount).setCurveLeft().setCurveOffsetX(5)
                .setCurveOffsetY(3).setSpread(0).setTimeBetweenDeploy(0.1f).setLimitFeedback(true)
                .setLimitAmount(20));
        }
    }
}
