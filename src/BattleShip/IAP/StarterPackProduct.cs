/*
 * Adds the inspector-set currency and special-power amounts to the account when the starter pack
 * is bought, then saves and notifies listeners.
 */
using UnityEngine;
using WelbeVel.IAP.Products;
using WelbeVel;

namespace BattleShip.IAP
{
    // Starter Offer
    public class StarterPackProduct : DefaultProduct
    {
        [Header("Amount")]
        public int HardCurrency;
        public int SoftCurrency;
        public int TorpedoAmount;
        public int RepairAmount;
        public int AirstrikeAmount;
        public int MissileAmount;
        protected override void ProductPurchase()
        {
            Account.Instance.HardCurrency += HardCurrency;
            Account.Instance.SoftCurrency += SoftCurrency;
            Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] += AirstrikeAmount;
            Account.Instance.SpecialPowerAmounts[SpecialType.Missile] += MissileAmount;
            Account.Instance.SpecialPowerAmounts[SpecialType.Repair] += RepairAmount;
            Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo] += TorpedoAmount;
            // Save runs before OnChanged, so the new totals are stored before any listener reacts;
            // a zero amount leaves that value unchanged.
            Account.Instance.Save();
            Account.Instance.OnChanged.Invoke();
        }
    }
}
