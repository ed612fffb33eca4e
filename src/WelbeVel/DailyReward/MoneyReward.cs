/*
 * Daily reward that rolls a cash amount when generated and, when claimed, spawns a cash feedback
 * effect from the given UI world position and runs the callback after one second.
 */
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public class MoneyReward : RewardBase
    {
        [Header("Money Reward")]
        [SerializeField]
        [TermsPopup]
        protected string _name = "Daily Rewards/Daily Rewards Title";
        [SerializeField]
        protected Sprite _icon;

        [Header("Amount")]
        public MinMaxInt AmountMinMax;
        public int RewardPriority;
        public override string Name
        {
            get
            {

                // Looked up through I2 localisation each time it is read, using _name as the term
                // key.
                return ScriptLocalization.Get(_name);
            }
        }

        public override Sprite Icon
        {
            get
            {
                return _icon;
            }
        }

        public override float ImageScale
        {
            get
            {
                return 0.6f;
            }
        }

        public override bool CanGenerateRewards()
        {
            return true;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            FeedBackManager.spawnFeedback(new FeedBackInfo().setType(FeedBackInfo.FeedBackType.Cash).setStartPosition(UIWorldPos).setSpeed(40).setAmount((ulong)data.ItemAmount).setCurveLeft().setCurveOffsetX(5).setCurveOffsetY(3).setSpread(0).setLimitFeedback(true).setLimitAmount(20).setTimeBetweenDeploy(0.1f));
            DOVirtual.DelayedCall(1, callBack.Invoke);
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            GeneratedRewardSaveData data = new GeneratedRewardSaveData();
            data.id = id;
            // Amounts run from Min up to Max minus one, since the int Random.Range excludes its
            // upper bound; Min 50 and Max 51 always give 50.
            data.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max);
            // A RewardPriority of 0 gives every roll priority 0, so the stable sort keeps such
            // rewards in generation order.
            data.RewardPriority = data.ItemAmount * RewardPriority;
            return data;
        }
    }
}
