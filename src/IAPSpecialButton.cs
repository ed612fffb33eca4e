/*
 * A special-offer button tied to the garage menu selection. It switches the offered product to the
 * selected ship's IAP id and shows a reward bonus label when that ship's multiplier is above 1. It
 * also formats the countdown with a localized prefix.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using BattleShip.IAP;
using WelbeVel.IAP.SpecialOffers.UI;
using WelbeVel.Serialize;
using WelbeVel.Garage;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.UI;
using WelbeVel;
using WelbeVel.Ads;
using WelbeVel.Analytics;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.UI;


public class IAPSpecialButton : IAPButtonSpecialOffer
{
    public GarageMenu GarageMenu;
    public GameObject RewardModifierObject;
    public Text RewardModifier;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged += OnItemChanged;
            // This runs once on enable, so the product and bonus label match the current ship
            // immediately.
            OnItemChanged();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged -= OnItemChanged;
        }
    }

    protected void OnItemChanged()
    {
        if (GarageMenu.CurrentItem != null)
        {
            SetProduct(GarageMenu.CurrentItem.PlayerShipData.IAPId);
            if (GarageMenu.CurrentItem.PlayerShipData.RewardMultiplier > 1f)
            {
                RewardModifierObject.SetActive(true);
                // Converts the multiplier to a percentage bonus; for example, 1.5 gives (1.5 - 1)
                // * 100 = 50, shown as "+50% REWARDS".
                float multiplier = (GarageMenu.CurrentItem.PlayerShipData.RewardMultiplier - 1f) * 100f;
                RewardModifier.text = "+" + multiplier + "% REWARDS";
                
            }
            else
            {
                RewardModifierObject.SetActive(false);
            }
        }
    }

    protected override void SetTimeText(string time)
    {
        if (TimerText != null)
        {
            // Rich text shows the localized label at size 14, followed by the time in red.
            TimerText.text = "<size=14>" + ScriptLocalization.Get("IAP Screen/Special Offer Timer Text") + "</size><color=red> " + time + "</color>";
        }
    }
}
