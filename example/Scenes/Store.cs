/*
 * Wires the store into the scenes: BuildServices adds the long-lived IAP and video-ad objects in
 * the first scene, BuildShop fills the menu scene's shop pages and canvas, and BuildGarage adds
 * the product buttons over a garage ship. Every product button is made by ProductButton, which
 * builds the object inactive, adds the button components, sets their product id and title and
 * price texts, and only then activates it. The oil-rig pack and promo panels are named by the same
 * constants that MenuManager.OpenMenu is given, so a menu and its panel share one name.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Ads;
using WelbeVel.Garage;
using WelbeVel.IAP;
using WelbeVel.IAP.SpecialOffers.UI;
using WelbeVel.IAP.UI;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// The store and the ad-driven rewards: the IAP manager and the video-ad handler that live
    /// across scenes, the buy buttons on the shop's pages, free money, and the oil-rig pop-ups.
    /// </summary>
    public static class Store
    {
        /// <summary>
        /// Used both as the panel's GameObject name and as the id passed to MenuManager.OpenMenu;
        /// changing one without the other splits them.
        /// </summary>
        public const string OilRigPackMenu = "OilRigPack";
        public const string OilRigPromoMenu = "OilRigPromo";

        /// <summary>
        /// In the first scene.
        /// </summary>
        public static void BuildServices()
        {
            new GameObject("IAPManager").AddComponent<IAPManager>();
            var ads = new GameObject("VideoAdHandler");
            ads.AddComponent<HeyzapHandler>().PreloadRewardedVideo = true;
            ads.AddComponent<VideoAdHandler>();
        }

        /// <summary>
        /// In the menu scene: the shop's pages get their products, the special offer, free money
        /// and restore; the canvas gets the oil-rig pack pop-up and its promo.
        /// </summary>
        public static void BuildShop(Transform shop)
        {
            // The shop needs children named Gold and Cash, and its parent is taken as the canvas;
            // a missing child makes Find return null, and the buttons meant for it are then built
            // with no parent, because Ui.Panel skips SetParent on null.
            Transform gold = shop.Find("Gold"), cash = shop.Find("Cash"), canvas = shop.parent;
            Wallet(shop);
            foreach (string id in new[] { "Gold100", "StarterPack", "NoAds" })
                ProductButton<IAPButtonDefault>(id, gold, id);
            ProductButton<IAPButtonDefault>("Cash25000", cash, "Cash25000");
            // The daily offer is built with an empty product id; its offer is named by
            // SpecialOfferId on the next line instead.
            var offer = ProductButton<IAPButtonSpecialOffer>("DailyOffer", gold, "");
            offer.SpecialOfferId = "DailyOffer";
            offer.DiscountText = Ui.Text("Discount", offer.transform, "");
            offer.TimerText = Ui.Text("Timer", offer.transform, "");
            // Gold is the hard currency and cash the soft one, matching the wallet line; the
            // amounts also go into the labels, for example "Free 500 (video)".
            FreeMoney("FreeGold", gold, CurrencyType.HardCurrency, 5);
            FreeMoney("FreeCash", cash, CurrencyType.SoftCurrency, 500);
            Ui.Button<UIButton>("Restore", shop, "Restore purchases", () => { IAPManager.Instance.RestorePurchases(); });

            Ui.Button<UIButton>("OilRig", canvas.Find("Missions"), "Oil Rig missions", () => { MenuManager.Instance.OpenMenu(OilRigPackMenu, true, true); });
            // The pack panel starts inactive and is only reached through the OilRig button or the
            // promo's Check it out button.
            var pack = Ui.Panel(OilRigPackMenu, canvas, false);
            Ui.Text("Title", pack.transform, "Oil Rig Missions");
            var packAD = pack.AddComponent<MissionPackAD>();
            packAD.HardCurrencyPrice = 30;
            packAD.HardCurrencyButton = Ui.Button<UIButton>("BuyGold", pack.transform, "");
            Ui.Button<UIButton>("WatchVideo", pack.transform, "Watch a video", packAD.UnlockWithVideoAd);
            ProductButton<IAPButtonDefault>("BuyIAP", pack.transform, "OilRigPack").ProductPurchaseState = IAPButton.ButtonState.DisableInteractable;
            Ui.Button<UIButton>("Close", pack.transform, "Close", packAD.OnClickClose);

            var promo = Ui.Panel(OilRigPromoMenu, canvas, false);
            Ui.Text("Title", promo.transform, "New: the Oil Rig missions!");
            var showPromo = canvas.gameObject.AddComponent<ShowOilRigPromo>();
            showPromo.MenuId = OilRigPromoMenu;
            showPromo.DelayedCall = 1f;
            // CheckItOut runs on ShowOilRigPromo before the pack menu is opened.
            Ui.Button<UIButton>("CheckItOut", promo.transform, "Check it out", () =>
            {
                showPromo.CheckItOut();
                MenuManager.Instance.OpenMenu(OilRigPackMenu);
            });
            // Closing the promo opens "MainMenu" rather than the pack.
            Ui.Button<UIButton>("Close", promo.transform, "Close", () => { MenuManager.Instance.OpenMenu("MainMenu"); });
        }

        /// <summary>
        /// In the garage: the shop and special-offer buttons of the ship shown, over the ship while
        /// it is sold in the store only.
        /// </summary>
        public static void BuildGarage(GarageMenu garage, Transform ui)
        {
            // The IAP panel starts hidden, and every BoolEvent raised by garage.IAPOnly sets its
            // active state directly.
            var iap = Ui.Panel("IAP", ui, false).transform;
            // The event is created when missing so that the AddListener call below has an object
            // to subscribe to.
            if (garage.IAPOnly == null)
                garage.IAPOnly = new BoolEvent();
            garage.IAPOnly.AddListener(iap.gameObject.SetActive);
            var shop = ProductButton<IAPShopButton>("ShopButton", iap, "");
            shop.GarageMenu = garage;
            shop.ProductPurchaseState = IAPButton.ButtonState.DisableInteractable;
            var special = ProductButton<IAPSpecialButton>("SpecialButton", iap, "");
            special.GarageMenu = garage;
            special.ProductPurchaseState = IAPButton.ButtonState.DisableInteractable;
            special.SpecialOfferId = "DailyOffer";
            special.DiscountText = Ui.Text("Discount", special.transform, "");
            special.TimerText = Ui.Text("Timer", special.transform, "");
            special.RewardModifier = Ui.Text("RewardModifier", special.transform, "");
            // The modifier text's own GameObject is handed over as RewardModifierObject.
            special.RewardModifierObject = special.RewardModifier.gameObject;
        }

        /// <summary>
        /// A product's button: a clickable object with its title and price.
        /// </summary>
        public static T ProductButton<T>(string name, Transform parent, string productId) where T : IAPButtonDefault
        {
            // Built inactive so that T's Awake, which Unity runs only on activation, sees
            // ProductId and both texts already set when SetActive(true) is called below.
            var go = Ui.Panel(name, parent, false);
            // A plain uGUI Button is added before T, so the object carries both components.
            go.AddComponent<Button>();
            var button = go.AddComponent<T>();
            button.ProductId = productId;
            button.TitelText = Ui.Text("Titel", go.transform, "");
            button.PriceText = Ui.Text("Price", go.transform, "");
            go.SetActive(true);
            return button;
        }

        static void FreeMoney(string name, Transform parent, CurrencyType type, int amount)
        {
            // The same inactive-then-activate order as ProductButton: Type and Amount are set
            // before the components wake.
            var go = Ui.Panel(name, parent, false);
            go.AddComponent<UIButton>().Text = Ui.Text("Text", go.transform, "Free " + amount + " (video)");
            var freeMoney = go.AddComponent<FreeMoneyButton>();
            freeMoney.Type = type;
            freeMoney.Amount = amount;
            go.SetActive(true);
        }

        // The shop's wallet line, as the account changes.
        static void Wallet(Transform shop)
        {
            var wallet = Ui.Text("Wallet", shop, "");
            // The lambda removes itself from OnChanged, so it must be declared before it is
            // assigned, or it could not refer to itself.
            System.Action show = null;
            show = () =>
            {
                // Unity's null test is true once the Text is destroyed (for example when its scene
                // unloads); the handler then unsubscribes itself instead of writing to it.
                if (!wallet)
                    Account.Instance.OnChanged -= show;
                else
                    wallet.text = "Gold " + Account.Instance.HardCurrency + "  Cash " + Account.Instance.SoftCurrency;
            };
            Account.Instance.OnChanged += show;
            // One direct call fills the line at once, without waiting for the first OnChanged;
            // with 120 gold and 3000 cash it reads "Gold 120  Cash 3000".
            show();
        }
    }
}
