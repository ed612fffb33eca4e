/*
 * A shop purchase button that follows the garage menu's selected ship and switches its product to
 * that ship's IAP id whenever the selection changes.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Serialize;
using BattleShip.IAP;
using WelbeVel;
using WelbeVel.Ads;
using WelbeVel.Garage;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.UI;


public class IAPShopButton : IAPButtonDefault
{
    public GarageMenu GarageMenu;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged += OnItemChanged;
            // This is called once right away, so the button matches the current ship without
            // waiting for a change.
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
        // With no selected item, the previous product stays set.
        if (GarageMenu.CurrentItem != null)
        {
            SetProduct(GarageMenu.CurrentItem.PlayerShipData.IAPId);
        }
    }
}
