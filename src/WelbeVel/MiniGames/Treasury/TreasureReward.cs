using System.Collections.Generic;
using WelbeVel.Ads.Fyber;
using WelbeVel.Analytics;
using WelbeVel.AppConnect.PushNotification;
using WelbeVel.Audio;
using WelbeVel.Rewards;
using WelbeVel.UI;
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    [System.Serializable]
    public class TreasureReward
    {
        public TreasureInfoSaveData TreasureInfo;
        public List<TreasureItem> Rewards;

        public TreasureReward() { }
        public TreasureReward(TreasureInfoSaveData treasureInfo, List<TreasureItem> rewards)
        {
            TreasureInfo = treasureInfo;
            Rewards = rewards;
        }
    }
}
