/*
 * Delivers a purchased ship by storing unlocked default stats in secure prefs under the ship's
 * name. If the shop's garage menu exists, it then refreshes the matching garage item or reports
 * the purchase by name. It also acts as a special offer with a fixed discount label.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.Products;
using WelbeVel.Garage;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Serialize;

namespace BattleShip.IAP
{
    public class ShipProduct : DefaultProduct , ISpecialOffer 
    {
        [Header("Ship")]
        public string ShipName;

        public string Discount {
            get{
                return "50%";
            }
        }

        protected override void ProductPurchase()
        {
            ShipStats stats = CharacterShip.CreateDefaultShipsStats(true);
            stats.Unlocked = true;
            SecurePlayerPrefs.SetString(ShipName + "_Stats", SerializeToString.XmlSerializeToString(stats));
            ZPlayerPrefs.Save();

            GarageMenu garageMenu = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");

            if (garageMenu != null)
            {
                // An index of -1 means the menu has no item with this ship ID, so the name
                // overload is used instead.
                int index = garageMenu.Items.FindIndex(x => x.ShipID == ShipName);
                if (index != -1)
                {
                    garageMenu.ItemPurchased(index);
                    garageMenu.Items[index].ShipStatsChanged();
                }
                else
                {
                    garageMenu.ItemPurchased(ShipName);
                }
            }
        }
    }
}
