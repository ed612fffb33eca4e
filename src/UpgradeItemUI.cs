/*
 * Drives one garage upgrade row for SlotType: level bars, a price button and the purchase of the
 * next level. Each item change or toggle selection reads the slot level again, redraws the bars
 * and price, and, while this row's toggle index is selected, previews the next level on
 * ShipStatsUI and on the ship through CreateNewSet. Leaving the selection or disabling the row
 * undoes that preview once. A successful purchase raises the level, saves the ship and redraws.
 */
using I2.Loc;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;

public class UpgradeItemUI : MonoBehaviour
{

  [Header("Upgrade UI")]
  //New Design full upgrading
  public Image[] UpgradeBarImages;

  public Text[] UpgradeText;

  public Color LockedColor;
  public Color UnlockedColor;

  [Header("Button")]
  //New Design button enabled containing currency price
  public UIButton UpradeButton;

  public GameObject GoldIcon;
  public GameObject MoneyIcon;

  [Header("Settings")]
  //Upgrade type for the upgrade item
  public UpgradeSlotType SlotType;

  public GarageMenu GarageMenu;

  [Header("ToggleGroup Settings")]
  protected UpgradeSlotInfo _currentSlotInfo;

  //Toggle group checks with group is active and changes the ui.
  public UIToggleGroup UIToggleGroup;

  public int ToggleGroupIndex;

  /// <summary>
  /// True while this row has applied a next-level preview, so the undo runs only once.
  /// </summary>
  protected bool _wasSelected;

  [Space]
  public ShipStatsUI ShipStatsUI;

  #region MonoBehaviour Info

  protected void Awake()
  {
    if (UpradeButton != null)
    {
      UpradeButton.onClick.AddListener(OnClick);
    }
  }

  protected void Start()
  {
    if (GarageMenu != null)
    {
      OnItemChanged();
    }
  }

  protected void OnEnable()
  {
    if (GarageMenu != null)
    {
      GarageMenu.OnItemChanged += OnItemChanged;
    }

    if (UIToggleGroup != null)
    {
      UIToggleGroup.OnSelected += OnToggleSelected;
    }

    OnItemChanged();
  }

  protected void OnDisable()
  {
    if (GarageMenu != null)
    {
      GarageMenu.OnItemChanged -= OnItemChanged;
    }

    if (UIToggleGroup != null)
    {
      UIToggleGroup.OnSelected -= OnToggleSelected;
    }

    // Disabling during a preview puts the ship back on its real level and clears the preview bar,
    // so the preview does not outlive the menu.
    if (_wasSelected && _currentSlotInfo != null)
    {
      GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level, false);
      ShipStatsUI.SetUpgradeLevel(0, 0, 0);
      _wasSelected = false;
    }
  }

  protected void OnDestroy()
  {
    if (GarageMenu != null)
    {

      GarageMenu.OnItemChanged -= OnItemChanged;
    }
  }

  #endregion

  #region Set Upgrade Info

  protected void OnToggleSelected(int index)
  {
    OnItemChanged();
  }

  protected void OnItemChanged()
  {
    if (GarageMenu == null || GarageMenu.CurrentItem == null)
    {
      return;
    }

    // Takes the first upgrade entry for this slot on the ship's stats.
    _currentSlotInfo = GarageMenu.CurrentItem.ShipStats.Upgrades.Find(x => x.SlotType == SlotType);

    //Update Ship Utility Bars
    SetUILevel(_currentSlotInfo.Level, UIToggleGroup.SelectedIndex == ToggleGroupIndex);

    var playerShipData = GarageMenu.CurrentItem.PlayerShipData;

    PlayerShipData.UpgradeInfo upgradeInfo = System.Array.Find(playerShipData.UpgradeItems, x => x.UpgradeSlot == SlotType);

    if (upgradeInfo != null)
    {
      SetButtonInfomation(upgradeInfo, _currentSlotInfo.Level);
    }

    if (UIToggleGroup.SelectedIndex == ToggleGroupIndex)
    {
      // The preview level is capped at the maximum, so a fully upgraded slot previews its own
      // level.
      ShipStatsUI.SetUpgradeLevel(playerShipData.GetUpgradeLevel(SlotType, true)
        , playerShipData.GetUpgradeLevel(SlotType, false)
        , Mathf.Clamp(_currentSlotInfo.Level + 1, 0, Account.MaxUpgradeLevel));
      GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level + 1, true);
      _wasSelected = true;
    }
    else if (_wasSelected)
    {
      // When another toggle takes the selection, the preview made by this row is undone.
      GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level, false);
      ShipStatsUI.SetUpgradeLevel(0, 0, 0);
      _wasSelected = false;
    }
  }

  //Executed on button press
  protected void OnClick()
  {
    var upgradeInfo = GetUpgradeInfo();

    // The level rises and is saved only when the purchase succeeds; an empty price table buys nothing.
    if (upgradeInfo != null && Account.Instance.PurchaseItem(upgradeInfo.Currency, upgradeInfo.CurrencyType))
    {
      // The level is raised on the stats entry itself before saving, then the row redraws with the
      // new price and bars.
      _currentSlotInfo.Level++;
      GarageMenu.CurrentItem.Save();
      OnItemChanged();
    }
}

  //Check upgrade info and set UI text
  protected PlayerShipData.UpgradeCurrency GetUpgradeInfo()
  {
    var currentSlotInfo = GarageMenu.CurrentItem.ShipStats.Upgrades.Find(x => x.SlotType == SlotType);

    var upgradeInfo = System.Array.Find(GarageMenu.CurrentItem.PlayerShipData.UpgradeItems, x => x.UpgradeSlot == SlotType);

    // Scaling by n - 1 and back leaves the level as the index after rounding, and the clamp caps
    // it at the last entry: with 5 prices, level 3 picks entry 3 and level 7 picks entry 4.
    var level = Mathf.RoundToInt(
      (currentSlotInfo.Level / ((float)upgradeInfo.UpgradeCurrencys.Length - 1)) * (upgradeInfo.UpgradeCurrencys.Length - 1));

    level = Mathf.Clamp(level, 0, upgradeInfo.UpgradeCurrencys.Length - 1);

    // With no price entries this returns null before any indexing.
    if (upgradeInfo.UpgradeCurrencys.Length == 0)
    {
      return null;
    }

    return upgradeInfo.UpgradeCurrencys[level];
  }

  protected void SetButtonInfomation(PlayerShipData.UpgradeInfo upgradeInfo, int level)
  {
    // At the maximum level the button shows the localized full label and both currency icons are
    // hidden.
    if (level == Account.MaxUpgradeLevel)
    {
      if (UpradeButton != null)
      {
        UpradeButton.Text.text = ScriptLocalization.Get("Upgrade Menu/Full Label");
      }

      if (GoldIcon != null)
      {
        GoldIcon.SetActive(false);
      }

      if (MoneyIcon != null)
      {
        MoneyIcon.SetActive(false);
      }
    }
    else
    {

      var chosenLevel = Mathf.RoundToInt(
        (level / ((float)upgradeInfo.UpgradeCurrencys.Length - 1)) * (upgradeInfo.UpgradeCurrencys.Length - 1));

      chosenLevel = Mathf.Clamp(chosenLevel, 0, upgradeInfo.UpgradeCurrencys.Length - 1);


      if (upgradeInfo.UpgradeCurrencys.Length != 0)
      {
        var upgradeCurrency = upgradeInfo.UpgradeCurrencys[chosenLevel];

        if (UpradeButton != null)
        {
          UpradeButton.Text.text = upgradeCurrency.Currency.ToString();
        }

        if (GoldIcon != null)
        {
          // Only the icon for the price's currency type is shown.
          GoldIcon.SetActive(upgradeCurrency.CurrencyType == CurrencyType.HardCurrency);
        }

        if (MoneyIcon != null)
        {
          MoneyIcon.SetActive(upgradeCurrency.CurrencyType == CurrencyType.SoftCurrency);
        }
      }
    }
  }

  /// <summary>
  /// Here active means this row is selected, so the next level is drawn as a preview.
  /// </summary>
  public void SetUILevel(int level, bool active)
  {
    for (int i = 0; i < UpgradeBarImages.Length; i++)
    {
      if (active)
      {
        UpgradeBarImages[i].gameObject.SetActive(i <= level);
        // When selected, bars 0 to level are shown and the bar at level takes LockedColor as the
        // coming level, so level 2 shows bars 0–2 with bar 2 tinted. When not selected, only the
        // bars below level appear, which for level 2 are bars 0 and 1.
        UpgradeBarImages[i].color = i == level ? LockedColor : UnlockedColor;
      }
      else
      {
        UpgradeBarImages[i].gameObject.SetActive(i < level);
        UpgradeBarImages[i].color = UnlockedColor;
      }
    }

    for (int i = 0; i < UpgradeText.Length; i++)
    {
      if (active)
      {
        // Only the text that matches the level is shown, and only while the row is selected.
        UpgradeText[i].gameObject.SetActive(i == level);
      }
      else
      {
        UpgradeText[i].gameObject.SetActive(false);
      }
    }

    if (UpradeButton != null)
    {
      // The button turns off once the level equals the number of bars.
      UpradeButton.Interactable = !(level == UpgradeBarImages.Length);
    }
  }

  #endregion
}
