/*
 * Shows the price of the garage's selected ship in one chosen currency in a text field, refreshing
 * on each GarageMenu.OnItemChanged event and once at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.Utility;

public class ItemPriceUI : MonoBehaviour
{
    public CurrencyType Currency;
    public Text CurrencyText;
    public GarageMenu GarageMenu;

    public void Start()
    {
        GarageMenu.OnItemChanged += OnItemChanged;
        OnItemChanged();
    }

    protected string GetCurrency(PlayerShipData shipData)
    {
        switch (Currency)
        {
            case CurrencyType.HardCurrency:
                return shipData.HardCurrency.ToString();
            case CurrencyType.SoftCurrency:
                return UtilityFunctions.ConvertToMoney(shipData.SoftCurrency);
        }
        // Soft currency goes through ConvertToMoney, hard currency prints as a bare integer, and
        // any other currency value shows "0".
        return "0";
    }

    protected void OnItemChanged()
    {
        if (CurrencyText != null && GarageMenu.CurrentItem != null)
        {
            CurrencyText.text = GetCurrency(GarageMenu.CurrentItem.PlayerShipData);
        }
    }
}
