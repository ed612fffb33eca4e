/*
 * Credits a purchased currency pack. When the purchase completes, Amount is added to the account's
 * hard currency and to a running total of purchased currency kept in SecurePlayerPrefs.
 */
namespace BattleShip.IAP
{
    using UnityEngine;
    using WelbeVel.IAP.Products;
    using WelbeVel.MiniGames.Treasury;
    using System.Collections.Generic;

    public class IAPCurrencyProduct : DefaultProduct
    {
        [Header("Money")]
        public int Amount;
        public TreasuryItemsData TreasuryItemsData;

        [Header("SpecialOffer")]
        public string DiscountUIText = string.Empty;

        private TreasureInfoSaveData curInfo;
        private List<TreasureItem> curRewards;
        public int FreeChestIndex = -1;

        protected override void ProductPurchase()
        {
            Account.Instance.HardCurrency += Amount;

            // The total builds up across purchases; for example, two purchases with Amount 500
            // raise it by 1000.
            SecurePlayerPrefs.SetInt("PurchasedIAPCurrency", SecurePlayerPrefs.GetInt("PurchasedIAPCurrency", 0) + Amount);
        }
    }
}
