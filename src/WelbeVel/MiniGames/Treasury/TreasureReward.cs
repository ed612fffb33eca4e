/*
 * Pairs a treasure slot's saved state with the list of items it yields. The parameterless
 * constructor leaves both null for serializers to fill.
 */
using System.Collections.Generic;
using WelbeVel.Analytics;
using WelbeVel.Audio;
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
