/*
 * Daily reward that rolls a gold amount when generated and, when claimed, spawns a gold feedback
 * effect starting at the given UI world position, then calls back one second later.
 */
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public class GoldReward : RewardBase
    {
        [Header("Gold Reward")]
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

                // _name is a localisation term key, so the shown name follows the current
                // language.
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
            FeedBackManager.spawnFeedback(new FeedBackInfo().setType(FeedBackInfo.FeedBackType.Gold).setStartPosition(UIWorldPos).setSpeed(40).setAmount((ulong)data.ItemAmount).setCurveLeft().setCurveOffsetX(5).setCurveOffsetY(3).setSpread(0).setLimitFeedback(true).setLimitAmount(20).setTimeBetweenDeploy(0.1f));
            DOVirtual.DelayedCall(1, callBack.Invoke);
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            GeneratedRewardSaveData data = new GeneratedRewardSaveData();
            data.id = id;
            // Integer Random.Range excludes Max: Min 100 and Max 200 give 100 to 199, and equal
            // bounds give Min.
            data.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max);
            // Priority scales with the roll, e.g. 150 times a RewardPriority of 2 gives 300;
            // DailyRewardsData sorts random rewards by it.
            data.RewardPriority = data.ItemAmount * RewardPriority;
            return data;
        }
    }
}
