/*
 * In-app purchase product that, on purchase, adds the configured Amount to the account's
 * SoftCurrency balance.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;

namespace BattleShip.IAP
{
    public class SoftCurrencyProduct : DefaultProduct
    {
        [Header("Money")]
        public int Amount;

        protected override void ProductPurchase()
        {
            Singleton<Account>.Instance.SoftCurrency += Amount;
        }
    }
}
