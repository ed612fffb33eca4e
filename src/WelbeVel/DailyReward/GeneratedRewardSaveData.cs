/*
 * One generated daily reward as saved: the reward asset's id, rolled amount, sort priority, and a
 * claim state starting at Locked.
 */
using System;
using System.Runtime.Serialization;
namespace WelbeVel.DailyReward
{
    [Serializable]
    [DataContract]
    public class GeneratedRewardSaveData
    {       
        [DataMember]
        public string id;
        [DataMember]
        public int ItemAmount;
        [DataMember]
        public float RewardPriority = 0;
        [DataMember]
        public RewardState State = RewardState.Locked;
    }
}
