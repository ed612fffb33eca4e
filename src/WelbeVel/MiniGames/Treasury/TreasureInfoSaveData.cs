/*
 * Holds the serializable state of one treasure slot: unlocking flag, value, chest id, remaining
 * time and push notification id, with time and id defaulting to -1.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.MiniGames.Treasury
{
    [Serializable]
    public class TreasureInfoSaveData
    {
        public bool Unlocking;
        public int Value;
        public string TreasureChestId = "Normal";

        public long RemainingTime = -1;

        public bool SlotOnly = true;

        public int PushNotificationId = -1;
    }
}
