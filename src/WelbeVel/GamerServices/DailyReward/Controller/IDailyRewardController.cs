/*
 * Ties a daily-reward model, view and storage service together. Init takes the number of days and
 * the two reset rules; the events report a claim's result and a reward index.
 */
using System;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.GamerServices.DailyReward.Service;
using WelbeVel.GamerServices.DailyReward.View;

namespace WelbeVel.GamerServices.DailyReward.Controller
{
    public interface IDailyRewardController
    {
        event Action<bool> OnRewardedResult;
        event Action<int> OnRewarded;

        IDailyRewardModel Model { get; set; }
        IDailyRewardView View { get; set; }
        IDailyRewardService Service { get; set; }

        void Init(int maxDays, bool resetAfterAbscence, bool resetAfterMaxDays);
    }
}
