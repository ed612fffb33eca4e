/*
 * Daily reward whose claim unlocks one specific ship: it loads that ship's saved stats, sets them
 * unlocked, saves them, updates the shop list when that menu exists, and calls back one second
 * later. Generating it rolls an amount and priority the same way as the currency rewards.
 */
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.Serialize;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public class IAPReward : RewardBase
    {
        [Header("Tank Reward")]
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
            // The saved stats keep their upgrades; default stats are used only when none are saved.
            ShipStats shipdata = SecurePlayerPrefs.GetString("USSGato_Stats", string.Empty).XmlDeserializeFromString<ShipStats>() ?? CharacterShip.CreateDefaultShipsStats(true);
            // Unlocked is set on the loaded stats whether they came from the save or from the
            // defaults.
            shipdata.Unlocked = true;

            SecurePlayerPrefs.SetString("USSGato_Stats", SerializeToString.XmlSerializeToString(shipdata));

            // Saved straight away, so the unlock is stored even when the shop update below does
            // not run.
            ZPlayerPrefs.Save();

            GarageMenu shopMenu = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
            // Without a registered "Shop" menu only the stored stats change.
            if (shopMenu != null)
            {
                int USSGatoIndex = shopMenu.Items.FindIndex(x => x.ShipID == "USSGato");
                // FindIndex returns -1 when the shop lists no ship with this ID, and then nothing
                // is marked.
                if (USSGatoIndex != -1)
                {
                    shopMenu.ItemPurchased(USSGatoIndex);
                    shopMenu.Items[USSGatoIndex].ShipStatsChanged();
                }
            }

            DOVirtual.DelayedCall(1, callBack.Invoke);
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            GeneratedRewardSaveData data = new GeneratedRewardSaveData();
            data.id = id;
            // Same roll as the currency rewards: Max is excluded from the amount.
            data.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max);
            data.RewardPriority = data.ItemAmount * RewardPriority;
            return data;
        }
    }
}
