/*
 * Drives the garage ship picker on top of ItemSelect<GaragePlayer>. SpawnShopItems instantiates a
 * hidden preview for each shop ship in the database and sorts them into an allies list and an axis
 * list, and the list for the current faction becomes Items. Each ShowItem saves that faction's
 * shown index in PlayerPrefs, sets the account's CurrentShipIndex, fires the lock, shop-only and
 * daily-reward events and refreshes the two buy buttons. A faction switch swaps Items and restores
 * that faction's remembered ship, and a successful buy unlocks and saves the ship.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.Utility;


namespace WelbeVel.Garage
{
    public class GarageMenu : ItemSelect<GaragePlayer>
    {
        public GameObject BoatPrefab;
        public Text ItemName;
        [Header("Buttons")]
        public UIButton HardCurrencyButton;
        public UIButton SoftCurrencyButton;
        public UISwitchMenu FactionToggle;
        [Header("Menus")]
        [MenuName]
        public string ShopMenu;
        public UpgradeItemUI[] UpgradeItemUI;
        public ShopCamera ShopCamera;

        [Header("Event")]
        public BoolEvent ItemUnlocked;
        public BoolEvent Itemlocked;
        public BoolEvent IAPOnly;
        public BoolEvent IAPOnlyInvert;
        public BoolEvent DailyRewards;

        /// <summary>
        /// Faction 0 selects alliesList and any other value selects axisList in SpawnShopItems,
        /// OnFactionChanged and ShowItem.
        /// </summary>
        private int _curFaction;

        /// <summary>
        /// A ship of FactionType.All goes into both lists, so the same GaragePlayer object can sit
        /// at a different index in each.
        /// </summary>
        private List<GaragePlayer> alliesList = new List<GaragePlayer>();
        private List<GaragePlayer> axisList = new List<GaragePlayer>();

        int allyShipCount = 0;
        /// <summary>
        /// The last shown index per faction is loaded from PlayerPrefs in OnEnable and written back
        /// by ShowItem under the same keys.
        /// </summary>
        int alliesShipIndex = 0;
        int axisShipIndex = 0;

        protected override void OnEnable()
        {
            base.OnEnable();
            alliesShipIndex = PlayerPrefs.GetInt("alliesShipIndex", 0);
            axisShipIndex = PlayerPrefs.GetInt("axisShipIndex", 0);
        }
        protected override  void OnDisable()
        {
            base.OnDisable();
            // Before leaving, a remembered index that points at a still-locked ship is reset to 0
            // and saved, so the next OnEnable does not restore a locked ship.
            if (_curFaction == 0)
            {
                if (!axisList[axisShipIndex].ShipStats.Unlocked)
                {
                    axisShipIndex = 0;
                    PlayerPrefs.SetInt("axisShipIndex", axisShipIndex);
                }
            }
            else
            {
                if(!alliesList[alliesShipIndex].ShipStats.Unlocked)
                {
                    alliesShipIndex = 0;
                    PlayerPrefs.SetInt("alliesShipIndex", alliesShipIndex);
                }
            }
        }
        protected override void Start()
        {
            _curFaction = Account.Instance.CurrentFactionIndex;
            // The starting index is the remembered one for the account's faction, and it is shown
            // again right after base.Start.
            _currentItemIndex = _curFaction == 0 ? alliesShipIndex : axisShipIndex;
            base.Start();
            ShowItem(_currentItemIndex);

            if (LoadInScenes.Instance != null)
            {
                if (LoadInScenes.Instance.ShowMissionScreen == true)
                {
                    // The flag is cleared before the menu opens, so each mission-screen request
                    // opens the Missions menu once.
                    LoadInScenes.Instance.ShowMissionScreen = false;
                    MenuManager.Instance.OpenMenu("Missions");
                }
            }

            // The language popup opens only while "AskedLanguage" is 0, and setting it to 1 right
            // away keeps it from opening on later starts.
            if (PlayerPrefs.GetInt("AskedLanguage", 0) == 0)
            {
                MenuManager.Instance.OpenMenu("LanguagePopup");
                PlayerPrefs.SetInt("AskedLanguage", 1);
            }

            FactionToggle.SelectedIndex = _curFaction;
            EventManager.OnFactionChanged += OnFactionChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventManager.OnFactionChanged -= OnFactionChanged;
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void Awake()
        {
            base.Awake();
            if (HardCurrencyButton != null)
            {
                // Each button buys the currently shown ship with its own currency, and a missing
                // button reference leaves that purchase path unbound.
                HardCurrencyButton.onClick.AddListener(delegate ()
                {
                    BuyItemCurrency(CurrencyType.HardCurrency);
                });
            }

            if (SoftCurrencyButton != null)
            {
                SoftCurrencyButton.onClick.AddListener(delegate ()
                {
                    BuyItemCurrency(CurrencyType.SoftCurrency);
                });
            }
        }

        public void OnFactionChanged(int index)
        {         
           
            // An event that carries the already active faction changes nothing.
            if (_curFaction == index)
                return;

            _curFaction = index;
            // The old ship is hidden before Items is swapped, because afterwards _currentItemIndex
            // would point into the other faction's list.
            Items[_currentItemIndex].gameObject.SetActive(false);

            if (_curFaction == 0)
            {

                Items = alliesList;
                _currentItemIndex = alliesShipIndex;

            }
            else
            {
                Items = axisList;
                _currentItemIndex = axisShipIndex;
            }
            ShowItem(_currentItemIndex);
        }

        protected override List<GaragePlayer> SpawnShopItems()
        {
            foreach (Database.Ship ship in Database.Instance.Ships)
            {
                // Only database ships flagged ShopItem get a preview, and list order follows
                // database order: ships A (Allies), B (All), C (Axis) give allies [A, B] and axis
                // [B, C].
                if (!ship.ShopItem)
                    continue;

                GameObject boat = Instantiate(BoatPrefab, ItemParent);
                boat.name = ship.ID;
                GaragePlayer garagePlayer = boat.GetComponent<GaragePlayer>();
                // The Rigidbody is made kinematic so physics does not move the preview, which is
                // placed at ItemParent's origin and starts hidden.
                garagePlayer.Rigidbody.isKinematic = true;
                garagePlayer.SpawnShip(ship.ID);

                boat.transform.localRotation = Quaternion.identity;
                boat.transform.localPosition = Vector3.zero;
                boat.SetActive(false);
                switch (ship.FactionType)
                {
                    // A FactionType.None ship is still instantiated but joins neither list, so it
                    // is never shown.
                    case FactionType.None:
                        break;
                    case FactionType.All:
                        axisList.Add(garagePlayer);
                        alliesList.Add(garagePlayer);
                        break;
                    case FactionType.Allies:
                        alliesList.Add(garagePlayer);
                        allyShipCount++;
                        break;
                    case FactionType.Axis:
                        axisList.Add(garagePlayer);
                        break;
                }
            }

            return _curFaction == 0 ? alliesList : axisList;
        }

        protected override void ShowItem(int index)
        {
            
            base.ShowItem(index);

            GaragePlayer item = Items[index];

            if(ItemName != null)
                ItemName.text = item.Data.UIFriendlyName;
            
            // The lock state comes from the ship's stats, while the shop-only and daily-reward
            // flags come from its PlayerShipData.
            LockedEvent(!item.ShipStats.Unlocked, item.PlayerShipData.IAPOnly, item.PlayerShipData.DailyRewards);

            SetPurchaseButtons();
            item.ResetAllMaterials();

            if (ShopCamera != null)
            {
                ShopCamera.SetCameraSettings(item.PlayerShipData.ShopCameraSettings);
                ShopCamera.Target = item.gameObject;
            }

            if (_curFaction == 0)
            {
                alliesShipIndex = index;
                PlayerPrefs.SetInt("alliesShipIndex", alliesShipIndex);
            }
            else
            {
                axisShipIndex = index;
                PlayerPrefs.SetInt("axisShipIndex", axisShipIndex);
            }
                // CurrentShipIndex is the ship's position in Database.Instance.Ships, not in
                // Items. With a non-shop ship listed first, allies item 0 can be database index 1,
                // and an unmatched ID yields -1.
                Account.Instance.CurrentShipIndex = Database.Instance.Ships.FindIndex(x => x.ID == item.ShipID);
        }
       
        /// <summary>
        /// Each button shows only while the current ship is locked and its price in that currency
        /// is above 0. A locked ship priced 0 soft and 50 hard shows just the hard button, and both
        /// labels update even when hidden.
        /// </summary>
        protected void SetPurchaseButtons()
        {
            if (HardCurrencyButton != null)
            {
                HardCurrencyButton.gameObject.SetActive(!CurrentItem.ShipStats.Unlocked && CurrentItem.PlayerShipData.HardCurrency > 0);
                HardCurrencyButton.Text.text = CurrentItem.PlayerShipData.HardCurrency.ToString();
            }

            if (SoftCurrencyButton != null)
            {
                SoftCurrencyButton.gameObject.SetActive(!CurrentItem.ShipStats.Unlocked && CurrentItem.PlayerShipData.SoftCurrency > 0);
                SoftCurrencyButton.Text.text = UtilityFunctions.ConvertToMoney(CurrentItem.PlayerShipData.SoftCurrency).ToString();
            }
        }

        public void BuyItemCurrency(CurrencyType currencyType)
        {
            GaragePlayer item = Items[CurrentItemIndex];
            // Any currency other than SoftCurrency is charged the hard price, and the ship is
            // unlocked only when Account.PurchaseItem reports success.
            int cost = currencyType == CurrencyType.SoftCurrency ? item.PlayerShipData.SoftCurrency : item.PlayerShipData.HardCurrency;

            if (Account.Instance.PurchaseItem(cost, currencyType))
            {
                ItemPurchased(CurrentItemIndex);

            }
        }

        public void ItemPurchased(int index)
        {
            GaragePlayer item = Items[index];


            // Loading before setting Unlocked keeps the fresh load from overwriting the flag, and
            // the save then keeps it.
            item.Load();
            item.ShipStats.Unlocked = true;
            item.Save();
            item.ResetAllMaterials();
            // Events and buttons refresh only when the bought ship is the one on display, and
            // LockedEvent(false, false, false) shows the plain unlocked state.
            if (index == _currentItemIndex)
            {

                LockedEvent(false, false, false);
                SetPurchaseButtons();
            }
        }

        public void ItemPurchased(string id)
        {
            GaragePlayer item;

            // The ship is looked up by ShipID in one faction list chosen by the account's faction
            // index. Unlike the index overload, this leaves events and buttons untouched, and it
            // logs an error when nothing matches.
            if (Account.Instance.CurrentFactionIndex == 0)
            {
                item = axisList.Find(x => x.ShipID == id);
            }
            else
            {
                item = alliesList.Find(x => x.ShipID == id);
            }

            if (item != null)
            {
                item.Load();
                item.ShipStats.Unlocked = true;
                item.Save();
                item.ResetAllMaterials();
            }
            else
                Debug.LogError("Cannot find purchased ship!");
        }

        /// <summary>
        /// For daily-reward ships the shop-only flag is ignored: IAPOnly is forced false and
        /// IAPOnlyInvert follows !locked. A locked daily-reward ship fires ItemUnlocked false,
        /// Itemlocked true, IAPOnly false, IAPOnlyInvert false and DailyRewards true, and any unset
        /// event is skipped.
        /// </summary>
        protected void LockedEvent(bool locked, bool shopOnly,bool dailyRewards)
        {
            if (dailyRewards)
            {
                if (ItemUnlocked != null)
                {
                    ItemUnlocked.Invoke(!locked);
                }
                if (Itemlocked != null)
                    Itemlocked.Invoke(locked);
                if (IAPOnly != null)
                    IAPOnly.Invoke(false);
                if (IAPOnlyInvert != null)
                    IAPOnlyInvert.Invoke(!locked);

            }
            else
            {
                if (ItemUnlocked != null)
                {
                    ItemUnlocked.Invoke(!locked);
                }
                if (Itemlocked != null)
                    Itemlocked.Invoke(locked);
                if (IAPOnly != null)
                    IAPOnly.Invoke(shopOnly);
                if (IAPOnlyInvert != null)
                    IAPOnlyInvert.Invoke(!shopOnly);
            }

            if (DailyRewards != null)
                DailyRewards.Invoke(dailyRewards);

        }
       
       

    }

    /// <summary>
    /// This is a concrete subclass of UnityEvent&lt;bool&gt; so that Unity can serialize these
    /// events and show them in the inspector.
    /// </summary>
    [System.Serializable]
    public class BoolEvent : UnityEvent<bool> { }
}
