/*
 * Unlocks the oil rig mission after an in-app purchase by setting two PlayerPrefs flags, raising
 * the GUI event and logging analytics.
 */
using UnityEngine;
using WelbeVel.IAP.Products;
using WelbeVel;
using WelbeVel.Analytics;

namespace BattleShip.IAP
{
    // Unlock mission pack
    public class OilRigProduct : DefaultProduct
    {
        protected override void ProductPurchase()
        {
            // These are the same keys MissionPackAD sets, so both unlock paths leave the same
            // state.
            PlayerPrefs.SetInt("OilRigPopUp", 1);
            PlayerPrefs.SetInt("OilRigMission_Unlocked", 1);
            GUIEvents.UnlockedOilRigMission();
            AnalyticsManager.CreateEvent("OilRigMission Unlocked", "Purchase type: IAP");
        }
    }
}
