/*
 * Builds the menu scene's garage: a GarageMenu on a "Garage" root, the price, stat-bar,
 * unlock-check and unlock-message components on that same root, and UI in the main menu plus the
 * "Upgrades" and "FlagShop" menus. RegisterPrefabs must run before Build, because Build and
 * UnlockMessage load "Garage/Boat". RegisterPrefabs also registers one ship model per player ship
 * data file. The upgrade slots are built twice, as stat rows on the main menu and as rows in
 * "Upgrades", and each slot index is cast to UpgradeSlotType. Private fields of the unlock-message
 * scripts are set by reflection through Set, and Store.BuildGarage receives the finished garage
 * last.
 */
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// The garage of the menu scene: the ships on show (root "Garage"), their browser, prices and
    /// stat bars on the main menu, the "Upgrades" and "FlagShop" menus, the shop camera and the
    /// new-unlock message. The garage's scripts sit on the root, so they wake with the scene.
    /// </summary>
    public static class Garage
    {
        /// <summary>
        /// The order matters because the loops cast each index to UpgradeSlotType, so Slots[i] must
        /// name the enum value whose index is i.
        /// </summary>
        static readonly string[] Slots = { "Primary", "Secondary", "Armor", "Speed" };

        /// <summary>
        /// The garage's boat, and a model for every player ship's data (its data, hull and flag).
        /// </summary>
        public static void RegisterPrefabs()
        {
            Engine.RegisterPrefab("Garage/Boat", Boat);
            // The JSON files on disk are read only for their names; each ship's data is then
            // loaded through Resources under that name.
            foreach (string file in Directory.GetFiles(Path.Combine(Engine.ResourcesPath, "ShipData"), "*.json"))
            {
                string id = Path.GetFileNameWithoutExtension(file);
                // A file whose resource is missing, or is not PlayerShipData, fails the is test
                // and gets no model.
                if (Resources.Load<ShipDataObject>("ShipData/" + id) is PlayerShipData)
                    Engine.RegisterPrefab("Ships/" + id, () => ShipModel(id));
            }
        }

        public static GarageMenu Build(Transform canvas)
        {
            var root = new GameObject("Garage");
            var garage = root.AddComponent<GarageMenu>();
            garage.ID = "Shop";
            garage.ShopMenu = "Shop";
            garage.BoatPrefab = Resources.Load<GameObject>("Garage/Boat");
            garage.ItemParent = root.transform;

            // The canvas must already hold "MainMenu" and its "Play" button. canvas.Find returns
            // null otherwise, and the GetComponent call below would throw.
            var ui = Ui.Panel("ShipSelect", canvas.Find("MainMenu")).transform;
            garage.ItemName = Ui.Text("ShipName", ui, "");
            garage.PreviousButton = Ui.Button<UIButton>("Previous", ui, "<");
            garage.NextButton = Ui.Button<UIButton>("Next", ui, ">");
            garage.FactionToggle = Ui.Panel("Faction", ui).AddComponent<UISwitchMenu>();
            // With empty Menus and PageExpressions arrays, the toggle switches only between its
            // two faction buttons.
            garage.FactionToggle.Menus = new RectTransform[0];
            garage.FactionToggle.PageExpressions = new PageExpressionInfo[0];
            // Allies sends 0 and Axis sends 1 to EventManager.FactionChanged.
            garage.FactionToggle.UIButtons = new[] { Faction("Allies", 0, garage.FactionToggle), Faction("Axis", 1, garage.FactionToggle) };
            var locked = Ui.Text("Locked", ui, "Locked").gameObject;
            garage.Itemlocked = new BoolEvent();
            // The event's bool drives the "Locked" label: true shows it and false hides it.
            garage.Itemlocked.AddListener(locked.SetActive);
            var play = canvas.Find("MainMenu/Play").GetComponent<UIButton>();
            garage.ItemUnlocked = new BoolEvent();
            // ItemUnlocked controls whether Play can be pressed, so a locked ship cannot be
            // launched from the main menu.
            garage.ItemUnlocked.AddListener(unlocked => { play.Interactable = unlocked; });
            var buy = Ui.Panel("Buy", ui).transform;
            garage.IAPOnlyInvert = new BoolEvent();
            // IAPOnlyInvert shows or hides the whole buy panel, including both currency buttons.
            garage.IAPOnlyInvert.AddListener(buy.gameObject.SetActive);
            garage.HardCurrencyButton = Ui.Button<UIButton>("BuyGold", buy, "");
            garage.SoftCurrencyButton = Ui.Button<UIButton>("BuyCash", buy, "");
            // Two ItemPriceUI components go on the root, one per currency. Each has its own text
            // and a link back to the garage.
            Price(root, ui, "GoldPrice", CurrencyType.HardCurrency, garage);
            Price(root, ui, "CashPrice", CurrencyType.SoftCurrency, garage);
            Ui.Button<UIButton>("Flags", ui, "Flags", () => { MenuManager.Instance.OpenMenu("FlagShop"); });

            garage.CameraTouchPanel = Ui.Panel("TouchPanel", ui).AddComponent<CameraTouchPanel>();
            var camera = new GameObject("ShopCamera", typeof(Camera));
            garage.ShopCamera = camera.AddComponent<ShopCamera>();
            // The shop camera and the garage share one CameraTouchPanel instance.
            garage.ShopCamera.TouchPanel = garage.CameraTouchPanel;

            var stats = Ui.Panel("Stats", ui).transform;
            for (int i = 0; i < Slots.Length; i++)
            {
                var row = Ui.Button<UIButton>(Slots[i], stats, Slots[i]);
                // Each main-menu row becomes its ShipStatsUI's Button. The upgrade rows get their
                // own ShipStatsUI components, so the root ends up with eight of them, two per
                // slot.
                StatBars(root, row.transform, (UpgradeSlotType)i, garage).Button = row;
            }

            garage.UpgradeItemUI = Upgrades(root, canvas, garage);
            FlagShop(canvas);
            UnlockMessage(root, canvas, garage);
            root.AddComponent<UnlockedItemCheck>();
            // Store.BuildGarage runs after the upgrades, flag shop and unlock message exist, and
            // receives the garage and the "ShipSelect" panel.
            Store.BuildGarage(garage, ui);
            return garage;
        }

        static UIButton Faction(string name, int index, UISwitchMenu toggle)
        {
            // index is a parameter, so each button's closure keeps its own faction number.
            var button = Ui.Button<UIButton>(name, toggle.transform, name, () => { EventManager.FactionChanged(index); });
            button.SelectedObject = Ui.Text("Selected", button.transform, "selected").gameObject;
            return button;
        }

        static void Price(GameObject root, Transform ui, string name, CurrencyType currency, GarageMenu garage)
        {
            var price = root.AddComponent<ItemPriceUI>();
            price.Currency = currency;
            price.CurrencyText = Ui.Text(name, ui, "");
            price.GarageMenu = garage;
        }

        /// <summary>
        /// The component is added to root, but its level texts and images are created on the given
        /// row. Both the main-menu rows and the upgrade rows use this method.
        /// </summary>
        static ShipStatsUI StatBars(GameObject root, Transform row, UpgradeSlotType slot, GarageMenu garage)
        {
            var bars = root.AddComponent<ShipStatsUI>();
            bars.SlotType = slot;
            bars.GarageMenu = garage;
            // This must match the "Upgrades" panel name used in Upgrades, which is the menu these
            // bars point to.
            bars.UpgradeMenu = "Upgrades";
            bars.Level = Ui.Text("Level", row, "");
            bars.BarValue = Ui.Text("Value", row, "");
            bars.LevelSliderCurrent = Ui.Image("Current", row);
            bars.LevelSliderUpgrade = Ui.Image("Upgrade", row);
            bars.Captain = Ui.Image("Captain", row);
            return bars;
        }

        /// <summary>
        /// One row per slot: the row selects the slot (a toggle group), five level bars, the next
        /// level's label, the buy button with its currency icon and the slot's stat bars.
        /// </summary>
        static UpgradeItemUI[] Upgrades(GameObject root, Transform canvas, GarageMenu garage)
        {
            var menu = Ui.Panel("Upgrades", canvas, false).transform;
            Ui.Text("Title", menu, "Upgrades");
            var group = Ui.Panel("Slots", menu).AddComponent<UIToggleGroup>();
            // UIButtons is sized to Slots and filled by index. ToggleGroupIndex records the same
            // i, so row i is toggle i.
            group.UIButtons = new UIButton[Slots.Length];
            var items = new UpgradeItemUI[Slots.Length];
            for (int i = 0; i < Slots.Length; i++)
            {
                var row = Ui.Button<UIButton>(Slots[i], group.transform, Slots[i]);
                row.SelectedObject = Ui.Text("Selected", row.transform, "selected").gameObject;
                group.UIButtons[i] = row;
                var item = items[i] = row.gameObject.AddComponent<UpgradeItemUI>();
                item.SlotType = (UpgradeSlotType)i;
                item.GarageMenu = garage;
                item.UIToggleGroup = group;
                item.ToggleGroupIndex = i;
                // Locked is opaque red and unlocked is opaque green.
                item.LockedColor = new Color(1, 0, 0, 1);
                item.UnlockedColor = new Color(0, 1, 0, 1);
                item.UpgradeBarImages = new Image[5];
                item.UpgradeText = new Text[5];
                // Each slot gets five levels. Level 0 creates "Bar1" and "Next1" labelled "Next:
                // level 1", and level 4 creates "Bar5" with "Next: level 5".
                for (int level = 0; level < 5; level++)
                {
                    item.UpgradeBarImages[level] = Ui.Image("Bar" + (level + 1), row.transform);
                    item.UpgradeText[level] = Ui.Text("Next" + (level + 1), row.transform, "Next: level " + (level + 1));
                }
                // UpradeButton is the field name as it stands, and both currency icons are placed
                // on this button.
                item.UpradeButton = Ui.Button<UIButton>("Buy", row.transform, "");
                item.GoldIcon = Ui.Text("Gold", item.UpradeButton.transform, "gold").gameObject;
                item.MoneyIcon = Ui.Text("Cash", item.UpradeButton.transform, "cash").gameObject;
                item.ShipStatsUI = StatBars(root, row.transform, (UpgradeSlotType)i, garage);
            }
            // Back opens MainMenu through MenuManager instead of closing Upgrades.
            Ui.Button<UIButton>("Back", menu, "Back", () => { MenuManager.Instance.OpenMenu("MainMenu"); });
            return items;
        }

        /// <summary>
        /// National and special pages of four flags; each flag's slot buys or picks it.
        /// </summary>
        static void FlagShop(Transform canvas)
        {
            var menu = Ui.Panel("FlagShop", canvas, false);
            var shop = menu.AddComponent<FlagShop>();
            shop.CurrentFlagImage = Ui.Image("Current", menu.transform);
            Ui.Button<UIButton>("National", menu.transform, "National", shop.ShowNational);
            Ui.Button<UIButton>("Special", menu.transform, "Special", shop.ShowSpecial);
            shop.Icons = new Image[4];
            for (int i = 0; i < shop.Icons.Length; i++)
            {
                // A for loop's variable is shared by every closure, so the loop copies it into
                // index. Capturing i directly would make every slot call Purchase(4) once the loop
                // had ended.
                int index = i;
                var slot = Ui.Button<UIButton>("Slot" + (i + 1), menu.transform, "Pick", () => { shop.Purchase(index); });
                shop.Icons[i] = Ui.Image("Icon", slot.transform);
                // Every slot carries a fixed "20 gold" label and an "owned" label together.
                Ui.Text("Purchase", slot.transform, "20 gold");
                Ui.Text("Owned", slot.transform, "owned");
            }
            shop.TextPageCount = Ui.Text("Page", menu.transform, "");
            shop.PreviousButton = Ui.Button<UIButton>("Previous", menu.transform, "<", shop.Previous);
            shop.NextButton = Ui.Button<UIButton>("Next", menu.transform, ">", shop.Next);
            Ui.Button<UIButton>("Back", menu.transform, "Back", () => { MenuManager.Instance.OpenMenu("MainMenu"); });
        }

        /// <summary>
        /// The new-unlock message; with no garage, the form outside the menu that checks the ship
        /// out in the menu scene.
        /// </summary>
        public static void UnlockMessage(GameObject root, Transform canvas, GarageMenu garage)
        {
            // If garage is null, inMenu is set to false and garageMenu receives null.
            var tab = Ui.Panel("NewUnlock", canvas, false).transform;
            Ui.Text("Description", tab, "You can afford a new ship!");
            var layout = root.AddComponent<UnlockMessageLayout>();
            // Each name passed to Set must match a private instance field of the target's type
            // exactly.
            Set(layout, "tab", tab.gameObject);
            Set(layout, "bt_cancel", Ui.Button<UIButton>("Cancel", tab, "Later"));
            Set(layout, "bt_checkout", Ui.Button<UIButton>("CheckOut", tab, "Check out"));
            Set(layout, "bt_close", Ui.Button<UIButton>("Close", tab, "X"));

            var manager = root.AddComponent<UnlockMessageManager>();
            // This loads the boat registered as "Garage/Boat", so RegisterPrefabs must already
            // have run.
            Set(manager, "shopItem", Resources.Load<GameObject>("Garage/Boat"));
            Set(manager, "messageTab", layout);
            Set(manager, "inMenu", garage != null);
            Set(manager, "garageMenu", garage);
            Set(manager, "useSoftCurreny", true);
            Set(manager, "useHardCurreny", true);
        }

        /// <summary>
        /// Sets a private serialised field, as the scene file did.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            // The lookup uses the runtime type with NonPublic and Instance flags, so private
            // fields declared on a base class are not found. On a miss, GetField returns null and
            // SetValue throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        static GameObject Boat()
        {
            var boat = new GameObject("Boat", typeof(Rigidbody));
            // The boat gets its Rigidbody at creation, and GaragePlayer gets the locked and
            // preview materials.
            var player = boat.AddComponent<GaragePlayer>();
            player.LockedMaterial = Resources.Load<Material>("Garage/Locked");
            player.PreviewMaterial = Resources.Load<Material>("Garage/Preview");
            return boat;
        }

        static GameObject ShipModel(string id)
        {
            var ship = new GameObject(id);
            ship.AddComponent<ShipObject>().ShipData = Resources.Load<ShipDataObject>("ShipData/" + id);
            // The hull material path is "Ships/" plus the id plus "Hull"; the data path uses the
            // same id under "ShipData/".
            ship.AddComponent<Renderer>().material = Resources.Load<Material>("Ships/" + id + "Hull");
            var flag = new GameObject("Flag", typeof(Cloth), typeof(SkinnedMeshRenderer));
            flag.transform.SetParent(ship.transform, false);
            var cloth = flag.AddComponent<Flag>();
            cloth.mat = Resources.Load<Material>("Flags/FlagMaterial");
            cloth.Default = Resources.Load<Texture>("Flags/DefaultTexture");
            // GetComponent<Renderer> finds the SkinnedMeshRenderer created with the flag and gives
            // it the same material as the Flag component.
            flag.GetComponent<Renderer>().material = cloth.mat;
            flag.AddComponent<FlagDirection>();
            return ship;
        }
    }
}
