/*
 * Shows one upgrade slot's stat for the garage's current ship: a fill bar for the current level, a
 * second bar for the upgrade preview, a number, and a captain bar that adds the active commander's
 * bonus. GarageMenu item changes and the current item's stats-changed event both lead to
 * UpdateSlider, which maps the slot level onto the ship data's min–max range. Account changes
 * refresh only the captain bar and the number. The preview bar is set from outside through
 * SetUpgradeLevel.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.UI;

public class ShipStatsUI : MonoBehaviour
{
  public Text Level;
  public Text BarValue;

    public Image Captain;
  public Image LevelSliderCurrent;
  public Image LevelSliderUpgrade;

  public UpgradeSlotType SlotType;
  public float FillDuration = 0.5f;
  public Ease Ease;
  public GarageMenu GarageMenu;
  public UIButton Button;

  [Space]
  [MenuName]
  public string UpgradeMenu;

  /// <summary>
  /// Set by UpdateSlider and stays null until the first item change, so clicks do nothing before
  /// then.
  /// </summary>
  protected ShipStats _currentStats;
  protected Tweener _currentBarTween;
  protected Tweener _upgradeBarTween;
  /// <summary>
  /// This is the item whose stats event is subscribed, so the handler can be moved when the
  /// selection changes.
  /// </summary>
  protected GaragePlayer _oldgaragePlayer;

    public void Awake()
  {
    if (LevelSliderCurrent != null)
    {
      LevelSliderCurrent.fillAmount = 0;
    }

    if (LevelSliderUpgrade != null)
    {
      LevelSliderUpgrade.fillAmount = 0;
    }

    if (GarageMenu != null)
    {
      GarageMenu.OnItemChanged += OnItemChanged;
    }

    if (Button != null)
    {
      Button.onClick.AddListener(OnClick);
    }
  }
 

  protected void OnClick()
  {
    if (_currentStats != null && _currentStats.Unlocked)
    {
      MenuManager.Instance.OpenMenu(UpgradeMenu);
    }
  }

  protected void OnEnable()
  {
    
    Account.Instance.OnChanged += OnAccountChanged;
    // Called once right away so the captain bar and number match the account as soon as the panel
    // is shown.
    OnAccountChanged();

  }

  protected void OnDisable()
  {
    Account.Instance.OnChanged -= OnAccountChanged;
  }

  public void OnAccountChanged()
  {
    SetCaptainSlider();
  }

  public void SetCurrentLevelSlider(float value)
  {
    // A running tween is killed first so two fills never drive the same image at once.
    if (_currentBarTween != null)
    {
      _currentBarTween.Kill();
    }

    _currentBarTween =
      LevelSliderCurrent.DOFillAmount(value, FillDuration).SetEase(Ease);
  }

  public void SetCurrentLevelText(float value)
  {
   float  commanderLevel = GetcommanderLevel();


    // The fraction becomes a 0–100 figure plus the commander bonus, then is rounded and clamped:
    // 0.42 with a commander value of 2 (bonus 10) gives 42 + 10 = 52.
    float sliderValue = Mathf.Clamp((float)Math.Round((value*100)+commanderLevel),0,100);
      if (BarValue != null)
      {
        BarValue.text = sliderValue.ToString();
      }
    
  }

  public void SetUpgradeLevel(float max, float min, int upgradeLevel)
  {
    var value = GetUpgradeLevel(max, min, upgradeLevel);

    if (_upgradeBarTween != null)
    {
      _upgradeBarTween.Kill();
    }

    _upgradeBarTween = LevelSliderUpgrade.DOFillAmount(value, 0.7f)
      .SetDelay(0.2f)
      .SetEase(Ease);
  }

  public void OnItemChanged()
  {
    // The new item is subscribed before the old one is released, and picking the same item again
    // leaves the subscription as it is.
    if (_oldgaragePlayer != GarageMenu.CurrentItem)
    {
      GarageMenu.CurrentItem.OnShipStatsChanged += UpdateSlider;

      if (_oldgaragePlayer != null)
      {
        _oldgaragePlayer.OnShipStatsChanged -= UpdateSlider;
      }
    }

    UpdateSlider();

    _oldgaragePlayer = GarageMenu.CurrentItem;
  }

  protected void UpdateSlider()
  {
    var playerShipData = GarageMenu.CurrentItem.PlayerShipData;
    _currentStats = GarageMenu.CurrentItem.ShipStats;

    var newValue = GetUpgradeLevel(playerShipData.GetUpgradeLevel(SlotType, true)
      , playerShipData.GetUpgradeLevel(SlotType, false)
      , _currentStats.GetUpgrade(SlotType).Level);

    SetCurrentLevelSlider(newValue);

    if (Level != null)
    {
      Level.text = "LVL<Size=18>" + _currentStats.GetUpgrade(SlotType).Level + "</size>";
    }

    SetCaptainSlider();
  }

  protected float GetUpgradeLevel(float max, float min, float upgradeLevel)
  {
    // Mathf.Lerp clamps the fraction to 0–1, so min 0.2, max 0.8, level 5 and a maximum of 10 give
    // 0.5.
    return Mathf.Lerp(min, max, upgradeLevel / Account.MaxUpgradeLevel);
  }

  protected void SetCaptainSlider()

  {
    if (GarageMenu.CurrentItem != null)

    {

      var playerShipData = GarageMenu.CurrentItem.PlayerShipData;

      if (playerShipData != null)

      {

        var newValue = GetUpgradeLevel(playerShipData.GetUpgradeLevel(SlotType, true)

          , playerShipData.GetUpgradeLevel(SlotType, false)

          , GarageMenu.CurrentItem.ShipStats.GetUpgrade(SlotType).Level);

        float commanderValue = GetcommanderLevel();
        SetCurrentLevelText(newValue);

        if (Captain != null)
        {

          // The bonus is scaled back to a fraction before it is added, so the fill matches the
          // number: 0.42 + 10 / 100 = 0.52.
          Captain.DOFillAmount(newValue + commanderValue / 100.00f, FillDuration).SetEase(Ease);

        }
      }
    }

  }

  protected float GetcommanderLevel()
  {
    var playerShipData = GarageMenu.CurrentItem.PlayerShipData;
    if (playerShipData != null)

    {
      int currentCommander = Account.Instance.CurrentCommandorIndex;
      CommanderDataObject commanderData = Database.Instance.Commanders[currentCommander];
      if (commanderData != null)
      {
        // Each commander point is worth five on the 0–100 scale.
        return commanderData.GetCommanderValue(SlotType) * 5.0f;
      }
    }
    return 0;
  }

}
