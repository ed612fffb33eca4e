/*
 * Builds the gem mine menu, the spin-the-wheel menu and their entry buttons on MainMenu, plus a
 * Gold500 product button in the shop's gold section. Build registers the gem, arrow and
 * reward-slot prefabs first, so the Resources.Load calls in BuildMine and BuildRewards find them.
 * The mine and rewards tabs are handed to GoldMineManager through private fields set by
 * reflection, and both tabs share the product id "GemMine". BuildWheels sets up one ChangeSpinType
 * with a free DailySpin wheel and a paid PaidSpin wheel, each built by Wheel<T>.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.GemMine;
using WelbeVel.Hub;
using WelbeVel.IAP.UI;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.SpinTheWheel;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// In the menu scene: the gem mine (mine and rewards tabs), the spin wheels and their buttons
    /// on the main menu, and the gold pack with treasury data in the shop.
    /// </summary>
    public static class GemMine
    {
        /// <summary>
        /// These names serve both as panel names and as the keys passed to MenuManager, so the
        /// buttons open exactly the panels built here.
        /// </summary>
        public const string MenuName = "GemMine";
        public const string SpinMenu = "SpinTheWheel";

        public static void Build(Transform canvas)
        {
            // This must run before BuildMine and BuildRewards load their "GemMine/..." resources.
            RegisterPrefabs();
            // The canvas must already hold "MainMenu" and "Shop/Gold".
            var main = canvas.Find("MainMenu");
            Ui.Button<UIButton>(MenuName, main, "Gem Mine", () => { MenuManager.Instance.OpenMenu(MenuName); });
            var spin = Ui.Button<UIButton>(SpinMenu, main, "Spin the Wheel", () => { MenuManager.Instance.OpenMenu(SpinMenu); });
            // DailySpinGlow receives the Glow object that is created on the spin button.
            spin.gameObject.AddComponent<DailySpinGlow>().Glow = Ui.Image("Glow", spin.transform).gameObject;
            Store.ProductButton<IAPButtonDefault>("Gold500", canvas.Find("Shop/Gold"), "Gold500");

            var menu = Ui.Panel(MenuName, canvas, false).transform;
            var tabs = menu.gameObject.AddComponent<GoldMineManager>();
            // Each string must match a private field of GoldMineManager. The two tab fields take
            // the game objects of the components that BuildMine and BuildRewards return.
            Set(tabs, "btMine", Ui.Button<UIButton>("MineTab", menu, "Mine"));
            Set(tabs, "btReward", Ui.Button<UIButton>("RewardTab", menu, "Rewards"));
            Set(tabs, "tabMine", BuildMine(menu).gameObject);
            Set(tabs, "tabReward", BuildRewards(menu).gameObject);
            // This Back button closes the gem mine menu, whereas Back in the garage menus opens
            // MainMenu.
            Ui.Button<UIButton>("Back", menu, "Back", () => { MenuManager.Instance.CloseMenu(MenuName); });

            BuildWheels(canvas);
        }

        static GemMineUI BuildMine(Transform menu)
        {
            var mine = Ui.Panel("Mine", menu).AddComponent<GemMineUI>();
            mine.ProductId = "GemMine";
            mine.TreasuryItemsData = Resources.Load<TreasuryItemsData>("WelbeVel/Treasury/TreasuryItems");
            // Ruby comes first with value 1 and Diamond second with value 2, as set up in
            // RegisterPrefabs.
            mine.GemsPrefabs = new[] { Resources.Load<GemItemUI>("GemMine/Ruby"), Resources.Load<GemItemUI>("GemMine/Diamond") };
            mine.GemMineCurrentState = Ui.Text("State", mine.transform, "");
            mine.PriceText = Ui.Text("Price", mine.transform, "");
            mine.BuyButton = Ui.Button<UIButton>("Buy", mine.transform, "Buy the mine");
            mine.CollectGemsButton = Ui.Button<UIButton>("Collect", mine.transform, "Collect");
            mine.InCardText = Ui.Text("InCart", mine.transform, "");
            mine.RemainingTimeText = Ui.Text("TimeLeft", mine.transform, "");
            mine.NextGemTimeText = Ui.Text("NextGem", mine.transform, "");
            mine.Cart = (RectTransform)Ui.Panel("Cart", mine.transform).transform;
            mine.StartPoint = (RectTransform)Ui.Panel("CartStart", mine.transform).transform;
            mine.EndPoint = (RectTransform)Ui.Panel("CartEnd", mine.transform).transform;
            // StartPoint keeps its default local position, so the two points end up 400 apart
            // along x.
            mine.EndPoint.localPosition = new Vector3(400, 0, 0);
            // Cart gets four gem images, CartGem1 to CartGem4.
            mine.CartGems = new RectTransform[4];
            for (int i = 0; i < mine.CartGems.Length; i++)
                mine.CartGems[i] = (RectTransform)Ui.Image("CartGem" + (i + 1), mine.Cart).transform;
            mine.GemImageSpawn = (RectTransform)Ui.Panel("Gems", mine.transform).transform;
            return mine;
        }

        static GemMineRewards BuildRewards(Transform menu)
        {
            var tab = Ui.Panel("Rewards", menu);
            var next = tab.AddComponent<GemMineNextRewardUI>();
            next.NextRewardText = Ui.Text("NextReward", tab.transform, "");
            next.Icon = Ui.Image("GemIcon", tab.transform);
            var rewards = tab.AddComponent<GemMineRewards>();
            rewards.ProductId = "GemMine";
            rewards.GemMineRewardsData = Resources.Load<GemMineRewardsData>("WelbeVel/GemMine/GemMineRewards");
            rewards.CollectButtonPrefab = Resources.Load<GemMineCollectButton>("GemMine/RewardSlot");
            rewards.CollectArrows = Resources.Load<GameObject>("GemMine/Arrow");
            rewards.SpawnParent = Ui.Panel("Slots", tab.transform).transform;
            return rewards;
        }

        static void BuildWheels(Transform canvas)
        {
            var menu = Ui.Panel(SpinMenu, canvas, false).transform;
            var change = menu.gameObject.AddComponent<ChangeSpinType>();
            change.Sign = Ui.Image("Sign", menu);
            change.DailySpinSign = Resources.Load<Sprite>("SpinTheWheel/DailySign");
            change.IAPSpinSign = Resources.Load<Sprite>("SpinTheWheel/PremiumSign");
            change.IAPSpinBtnText = Ui.Text("Title", menu, "");
            change.FreeWheel = Ui.Panel("FreeWheel", menu).gameObject;
            // The order of prize names fixes the ItemEffects indices. On the free wheel, 0 is
            // Gold, 1 is Torpedo and 2 is Cash; on the paid wheel, 0 is Gems, 1 is Airstrike and 2
            // is Ship.
            change.FreeWheelScript = Wheel<DailySpin>(change.FreeWheel, "Gold", "Torpedo", "Cash");
            change.IAPWheel = Ui.Panel("PremiumWheel", menu, false).gameObject;
            change.IAPWheelScript = Wheel<PaidSpin>(change.IAPWheel, "Gems", "Airstrike", "Ship");
            change.SpinBtn = Ui.Button<UIButton>("Spin", menu, "Spin");
            // The change button calls OnChangeSpinType directly. Its label text and its Glow image
            // are then stored on the same ChangeSpinType.
            change.ChangeWheelBtn = Ui.Button<UIButton>("ChangeWheel", menu, "PREMIUM SPINS", () => { change.OnChangeSpinType(); });
            change.ChangeWheelText = change.ChangeWheelBtn.Text;
            change.IAPBtnGlow = Ui.Image("Glow", change.ChangeWheelBtn.transform);
            change.TweenStartPos = Ui.Panel("Offscreen", menu).transform;
            // TweenStartPos sits at world x 1000, while TweenEndPos keeps its default position.
            change.TweenStartPos.position = new Vector3(1000, 0, 0);
            change.TweenEndPos = Ui.Panel("Onscreen", menu).transform;
            change.FreeSpinBtn = Ui.Text("FreeSpins", menu, "A free spin every day").gameObject;
            change.IAPBuyButtons = new List<GameObject>();
            // Creates one label per bundle size, "Buy5Spins" and "Buy10Spins", and moves each to
            // the offscreen tween start at build time.
            foreach (int spins in new[] { 5, 10 })
            {
                var buy = Ui.Text("Buy" + spins + "Spins", menu, spins + " premium spins").gameObject;
                buy.transform.position = change.TweenStartPos.position;
                change.IAPBuyButtons.Add(buy);
            }
            change.BackBtn = Ui.Button<UIButton>("Back", menu, "Back");
            // the close sits on a second button of Back, so that the wheel's own Back listener (added as it wakes) runs first
            change.BackBtn.gameObject.AddComponent<Button>().onClick.AddListener(() => { MenuManager.Instance.CloseMenu(SpinMenu); });
        }

        // A wheel of prizes, each with the effect that lights it when won.
        static T Wheel<T>(GameObject wheel, params string[] prizes) where T : SpinWheel
        {
            // SpinCurve is a new curve with no keys. Each prize gets a text named after it and an
            // "Effect" object holding an Image, stored at the same index as its prize.
            var script = wheel.AddComponent<T>();
            script.SpinCurve = new AnimationCurve();
            script.ItemEffects = new GameObject[prizes.Length];
            for (int i = 0; i < prizes.Length; i++)
            {
                script.ItemEffects[i] = Ui.Panel("Effect", Ui.Text(prizes[i], wheel.transform, prizes[i]).transform, false);
                script.ItemEffects[i].AddComponent<Image>();
            }
            return script;
        }

        static void RegisterPrefabs()
        {
            // The gem sprite path is "GemMine/" plus the gem name plus "Icon", for example
            // "GemMine/RubyIcon".
            Engine.RegisterPrefab("GemMine/Ruby", () => Gem("Ruby", 1));
            Engine.RegisterPrefab("GemMine/Diamond", () => Gem("Diamond", 2));
            Engine.RegisterPrefab("GemMine/Arrow", () => Ui.Image("Arrow", null).gameObject);
            Engine.RegisterPrefab("GemMine/RewardSlot", RewardSlot);
        }

        static GameObject Gem(string name, int value)
        {
            var gem = Ui.Panel(name, null).AddComponent<GemItemUI>();
            gem.GemImage = Ui.Image("Image", gem.transform);
            gem.GemImage.sprite = Resources.Load<Sprite>("GemMine/" + name + "Icon");
            gem.Value = value;
            gem.BlinkSound = Resources.Load<AudioClip>("Audio/UI/Blink");
            return gem.gameObject;
        }

        static GameObject RewardSlot()
        {
            // Fills the visual fields of GemMineCollectButton, and places the gem amount text on
            // the gem icon.
            var slot = Ui.Panel("RewardSlot", null).AddComponent<GemMineCollectButton>();
            var t = slot.transform;
            slot.Button = Ui.Button<UIButton>("Button", t, "");
            slot.Icon = Ui.Image("Icon", t);
            slot.ItemNameText = Ui.Text("Name", t, "");
            slot.ItemAmountText = Ui.Text("Amount", t, "");
            slot.GoldAmountText = Ui.Text("Gold", t, "");
            slot.GemIcon = Ui.Image("GemIcon", t);
            slot.GemAmountText = Ui.Text("Gems", slot.GemIcon.transform, "");
            slot.CollectText = Ui.Text("Locked", t, "Collect gems to unlock");
            slot.CollectedText = Ui.Text("Collected", t, "Collected");
            slot.LockImage = Ui.Image("Lock", t);
            slot.BlackAndWhiteOverlay = Ui.Image("Overlay", t);
            slot.Glow = Ui.Image("Glow", t);
            return slot.gameObject;
        }

        // A private [SerializeField] as the scene sets it.
        static void Set(object target, string field, object value)
        {
            // This does the same lookup as Garage.Set. The field must be a private instance field
            // of the runtime type, or GetField returns null and SetValue throws.
            target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
        }
    }
}
