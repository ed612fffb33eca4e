/*
 * In-app purchase product that, on purchase, adds the configured Amount to the account's
 * HardCurrency balance.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;

namespace BattleShip.IAP
{
    public class HardCurrencyProduct : DefaultProduct
    {
        [Header("Money")]
        public int Amount;

		protected override void ProductPurchase()
		{
			Singleton<Account>.Instance.HardCurrency += Amount;
		}
	}
}
