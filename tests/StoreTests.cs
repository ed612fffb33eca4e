using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.Serialize;
using WelbeVel.TimeHelper;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        // The store's controller is static in IAPManager, as in the game; each test's run starts a new one.
        class FreshStore : IAPManager
        {
            /// <summary>
            /// Both handles are static, so without this a test would see the controller left by the
            /// previous test.
            /// </summary>
            public static void Clear() { m_StoreController = null; m_StoreExtensionProvider = null; }
            /// <summary>
            /// Builds the store id table for the given platform ids without starting the game.
            /// </summary>
            public static IDs Ids(params PlatformId[] ids) { return new FreshStore().GetIDs(ids); }
        }

        // A daily offer that the test drives through its product picks.
        class TestOffer : DailyOffer
        {
            /// <summary>
            /// Each call runs one product pick by hand: offer data is built only once, marked
            /// loaded, and the index is reset to 0, so the result shows where SetNewIAPProduct
            /// moves on from the first product.
            /// </summary>
            public string Pick()
            {
                // Later calls reuse this data, so each pick builds on what the earlier picks
                // stored.
                if (offersData.Count == 0)
                    offersData = CreateDailyOffersData();
                dataLoaded = true;
                currentProductIndex = 0;
                SetNewIAPProduct(0);
                return GetProduct().ID;
            }
        }

        /// <summary>
        /// Passing the same path to two calls simulates a second run of the game with the saved
        /// prefs.
        /// </summary>
        static void Start(string prefs = null)
        {
            FreshStore.Clear();
            GameRun.Start(prefs ?? GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
        }

        /// <summary>
        /// Approves the next purchase only and returns the output printed while buying, which the
        /// tests search for store answers and analytics lines.
        /// </summary>
        static string Approved(string productId)
        {
            StandIn.Store.ApproveNextPurchase();
            return GameRun.Printed(() => IAPManager.Instance.BuyProduct(productId));
        }

        [Fact]
        public void BuyButtonGetsAnUnpaidAnswerThatReachesTheFailEventsAndGrantsNothing()
        {
            Start();
            var failed = new List<IAPProduct>();
            // Any purchase event adds null, so Assert.Single below fails if the purchase went
            // through.
            IAPManager.Instance.OnFail.AddListener((message, product) => failed.Add(product));
            IAPManager.Instance.OnPurchase.AddListener(product => failed.Add(null));

            // The returned text holds the shop screen captured before the click and the store's
            // answer to it.
            string screen = GameRun.Type("click Canvas/MainMenu/Shop", "screen", "click Canvas/Shop/Gold/Gold100");

            Assert.Contains("Canvas/Shop/Gold/Gold100/Price: Text \"€ 0.99\"", screen);
            Assert.Contains("Store: purchase of com.navalcombat.gold_100 unpaid", screen);
            Assert.Equal("Gold100", Assert.Single(failed).ID);
            // With no approval armed, nothing is granted and the product stays unbought.
            Assert.Equal(0, Account.Instance.HardCurrency);
            Assert.False(IAPManager.Instance.GetProduct("Gold100").IsPurchased);
        }

        [Fact]
        public void ApprovedPurchasesGrantEachProductRecordItAndSendItToAnalytics()
        {
            Start();
            bool oilRigEvent = false;
            Action unlocked = () => oilRigEvent = true;
            GUIEvents.OnUnlockedOilRigMission += unlocked;
            string[] bought = { "Gold100", "Cash25000", "StarterPack", "ShipHiryu", "OilRigPack" };
            string log;
            try { log = string.Concat(bought.Select(Approved)); }
            finally { GUIEvents.OnUnlockedOilRigMission -= unlocked; }

            Account account = Account.Instance;
            // Totals are the single products' amounts plus what the packs add: 100 + 50 gold and
            // 25000 + 10000 cash.
            Assert.Equal(100 + 50, account.HardCurrency);
            Assert.Equal(25000 + 10000, account.SoftCurrency);
            // Counts in the listed order: two airstrikes and missiles, three repairs and
            // torpedoes.
            Assert.Equal(new[] { 2, 2, 3, 3 }, new[] { SpecialType.Airstrike, SpecialType.Missile, SpecialType.Repair, SpecialType.Torpedo }.Select(t => account.SpecialPowerAmounts[t]));
            // The ship unlock is stored as serialized ShipStats under the ship's stats key in
            // secure prefs.
            Assert.True(SecurePlayerPrefs.GetString("Hiryu_Stats").XmlDeserializeFromString<ShipStats>().Unlocked);
            // The oil rig unlock goes to plain PlayerPrefs and also raises the GUI event.
            Assert.Equal(1, PlayerPrefs.GetInt("OilRigMission_Unlocked"));
            Assert.True(oilRigEvent);
            Assert.All(bought, id => Assert.True(IAPManager.Instance.GetProduct(id).IsPurchased));
            // Both analytics lines are searched in the joined output of all five purchases.
            Assert.Contains("[Analytics] event Purchases {Bought ShipHiryu=1}", log);
            Assert.Contains("[Analytics] Transaction ShipHiryu 3.99 ", log);
        }

        [Fact]
        public void RestoreReachesTheStoreAndItsAnswerIsLogged()
        {
            Start();
            Approved("NoAds");
            // Restore runs with the platform set to iPhone, and finally puts back the Linux value
            // that other tests run with.
            Application.platform = RuntimePlatform.IPhonePlayer;
            string log;
            try { log = GameRun.Type("click Canvas/MainMenu/Shop", "click Canvas/Shop/Restore"); }
            finally { Application.platform = RuntimePlatform.LinuxPlayer; }

            // The log shows the earlier NoAds buy under its store id and the answer the store gave
            // to the restore.
            Assert.Contains("Purchasing product: no_ads", log);
            Assert.Contains("RestorePurchases continuing: True", log);
        }

        [Fact]
        public void GarageIAPButtonsFollowTheShipShownAndItsProductsState()
        {
            Start();
            // Picks the Axis list, then pages forward at most three times until a ship with a shop
            // button is shown.
            GameRun.Type("click Canvas/MainMenu/ShipSelect/Faction/Axis");
            string screen = "";
            for (int i = 0; i < 3 && !screen.Contains("ShopButton"); i++)
                screen = GameRun.Type("click Canvas/MainMenu/ShipSelect/Next", "screen");

            // The price, reward bonus, discount and an hh:mm:ss countdown are read from the shown
            // ship's IAP buttons.
            Assert.Contains("IAP/ShopButton: [Button]", screen);
            Assert.Contains("IAP/ShopButton/Price: Text \"€ 3.99\"", screen);
            Assert.Contains("IAP/SpecialButton/RewardModifier: Text \"+25% REWARDS\"", screen);
            Assert.Contains("IAP/SpecialButton/Discount: Text \"50%\"", screen);
            Assert.Matches("IAP/SpecialButton/Timer: Text \".*[0-9]{2}:[0-9]{2}:[0-9]{2}", screen);

            // Moving away and back refreshes the buttons: after the buy the shop button stays but
            // is disabled, and the next ship shows none.
            Approved("ShipHiryu");
            screen = GameRun.Type("click Canvas/MainMenu/ShipSelect/Next", "click Canvas/MainMenu/ShipSelect/Previous", "screen");
            Assert.Contains("IAP/ShopButton: [Button] (disabled)", screen);
            screen = GameRun.Type("click Canvas/MainMenu/ShipSelect/Next", "screen");
            Assert.DoesNotContain("IAP/ShopButton", screen);
        }

        [Fact]
        public void DailyOfferCountsDownMovesOnAndIsRestoredOnTheNextRun()
        {
            string prefs = GameRun.NewPrefsPath();
            // The first run fixes the offer and its end time; the second run with the same prefs
            // must load both instead of choosing again.
            Start(prefs);
            var offer = IAPManager.Instance.GetSpecialOffer<DailyOffer>("DailyOffer");
            Assert.True(offer.IsSpecialOffer);
            Assert.Equal("WeekendOffer", offer.GetProduct().ID);
            // The countdown starts from six hours, less the little time spent since start.
            Assert.InRange(offer.GetCountDownTime().TotalHours, 5.99, 6);
            DateTime end = offer.GetEndTime();
            GameRun.Quit();

            Start(prefs);
            offer = IAPManager.Instance.GetSpecialOffer<DailyOffer>("DailyOffer");
            Assert.Equal("WeekendOffer", offer.GetProduct().ID);
            Assert.Equal(end, offer.GetEndTime());

            // A separate offer with a one-second countdown and one-second delay shows the cycle of
            // offer, gap and next offer.
            var quick = ScriptableObject.CreateInstance<DailyOffer>();
            quick.ID = "Quick";
            quick.IAPInfo = IAPInfo.LoadIAPInfo();
            var second = new TimeInfo { Seconds = 1 };
            // Week is today's weekday, so this entry applies now.
            quick.Offers.Add(new DailyOfferInfo { Week = DateTime.Now.DayOfWeek, CustomTime = true, CountDownTime = second, NextOfferDelay = second, ProductIds = new List<string> { "Gold100", "Cash25000" } });
            var offers = new List<string>();
            // Each event adds the offered product, or "none" when the event says no special offer
            // is on.
            quick.OnNewOffer += (o, isSpecial) => offers.Add(isSpecial ? o.GetProduct().ID : "none");
            quick.Initialize();
            // Just over one second ends the countdown so Update starts the gap; one more second
            // ends the gap and Update brings the next product.
            Thread.Sleep(1100);
            quick.Update();
            Thread.Sleep(1000);
            quick.Update();

            // The first product shown is Cash25000, not the first one listed, then the gap, then
            // Gold100.
            Assert.Equal(new[] { "Cash25000", "none", "Gold100" }, offers);
        }

        /// <summary>
        /// Initialize reads or writes the saved data under the key built from the ID Later, which
        /// the tests below read and preset.
        /// </summary>
        static DailyOffer Offer(params DailyOfferInfo[] offers)
        {
            var offer = ScriptableObject.CreateInstance<DailyOffer>();
            offer.ID = "Later";
            offer.IAPInfo = IAPInfo.LoadIAPInfo();
            offer.Offers.AddRange(offers);
            offer.Initialize();
            return offer;
        }

        /// <summary>
        /// One Gold100 entry for the weekday of day; StartDay and EndDay stay -1 unless given.
        /// </summary>
        static DailyOfferInfo OfferOn(DateTime day, int startDay = -1, int endDay = -1)
        {
            return new DailyOfferInfo { Week = day.DayOfWeek, StartDay = startDay, EndDay = endDay, ProductIds = new List<string> { "Gold100" } };
        }

        [Fact]
        public void OfferIsShownBeforeItsEndDay()
        {
            Start();
            // An entry for today with an end day of 2 is still active.
            Assert.True(Offer(OfferOn(DateTime.Now, endDay: 2)).IsSpecialOffer);
        }

        [Fact]
        public void OfferWithALaterStartDayKeepsItOverRuns()
        {
            Start();
            // A start day of 1 saves a start about a day ahead, checked as ticks lying between
            // 23.9 hours and one day from now.
            Offer(OfferOn(DateTime.Now, startDay: 1));

            var saved = SecurePlayerPrefs.GetString("DailyOffer_OffersDataList_Later").XmlDeserializeFromString<List<DailyOfferData>>();
            Assert.InRange(new DateTime(Assert.Single(saved).StartDay) - DateTime.Now, TimeSpan.FromHours(23.9), TimeSpan.FromDays(1));
        }

        [Fact]
        public void OfferAddedAfterDataWasSavedIsShown()
        {
            Start();
            // The saved data has one default entry, while the offer below has two, so the entry
            // added later must still be shown.
            SecurePlayerPrefs.SetString("DailyOffer_OffersDataList_Later", new List<DailyOfferData> { new DailyOfferData() }.XmlSerializeToString());

            Assert.True(Offer(OfferOn(DateTime.Now.AddDays(1)), OfferOn(DateTime.Now)).IsSpecialOffer);
        }

        [Fact]
        public void FreeMoneyButtonPlaysAVideoAndAddsItsAmount()
        {
            Start();

            // Each free button plays a video, and the completed result adds its amount.
            string log = GameRun.Type("click Canvas/MainMenu/Shop", "click Canvas/Shop/Gold/FreeGold", "click Canvas/Shop/CashTab", "click Canvas/Shop/Cash/FreeCash");

            Assert.Contains("incentivized_result_complete", log);
            // From an empty account the two videos give 5 gold and 500 cash.
            Assert.Equal(5, Account.Instance.HardCurrency);
            Assert.Equal(500, Account.Instance.SoftCurrency);
        }

        [Fact]
        public void ClosingTheOilRigPackBringsBackTheMenuItCameFrom()
        {
            Start();
            // Opening the pack from the missions list and closing it returns there, so Back leads
            // to the main menu.
            GameRun.Type("click Canvas/MainMenu/Play", "click Canvas/Missions/OilRig", "click Canvas/OilRigPack/Close", "click Canvas/Missions/Back");
            Assert.True(GameObject.Find("Canvas/MainMenu"));
            Assert.False(GameObject.Find("Canvas/OilRigPack"));

            // When the pack is opened from the promo, closing it returns to the promo.
            WelbeVel.UI.MenuManager.Instance.OpenMenu(Example.Store.OilRigPromoMenu);
            GameRun.Type("click Canvas/OilRigPromo/CheckItOut", "click Canvas/OilRigPack/Close");
            Assert.True(GameObject.Find("Canvas/OilRigPromo"));
        }

        [Fact]
        public void OilRigPackUnlocksForGoldOrAVideoAndThePromoShowsUntilCheckedOut()
        {
            string prefs = GameRun.NewPrefsPath();
            Start(prefs);
            Account.Instance.HardCurrency = 65;
            // Only one charge is taken, 65 - 30 = 35, because the first BuyGold unlocks the
            // mission and closes the pack.
            GameRun.Type("click Canvas/MainMenu/Play", "click Canvas/Missions/OilRig", "click Canvas/OilRigPack/BuyGold", "click Canvas/OilRigPack/BuyGold");
            Assert.Equal(35, Account.Instance.HardCurrency);
            Assert.Equal(1, PlayerPrefs.GetInt("OilRigMission_Unlocked"));
            Assert.False(GameObject.Find("Canvas/OilRigPack"));
            GameRun.Quit();
            // A new run with the same prefs skips the pack when the mission is picked.
            Start(prefs);
            Assert.DoesNotContain("OilRigPack/", GameRun.Type("click Canvas/MainMenu/Play", "click Canvas/Missions/OilRig", "screen"));

            prefs = GameRun.NewPrefsPath();
            Start(prefs);
            // A fresh prefs file with completedLevel set to 2 makes the promo show after the 1.5
            // second wait on the next start.
            SecurePlayerPrefs.SetInt("completedLevel", 2);
            GameRun.Quit();
            FreshStore.Clear();
            // This start skips ShowMainMenu, unlike the Start helper.
            GameRun.Start(prefs);
            string screen = GameRun.Type("wait 1.5", "screen", "click Canvas/OilRigPromo/CheckItOut", "click Canvas/OilRigPack/WatchVideo");
            Assert.Contains("Canvas/OilRigPromo/Title", screen);
            // The video route unlocks the mission as well.
            Assert.Equal(1, PlayerPrefs.GetInt("OilRigMission_Unlocked"));
            GameRun.Quit();
            Start(prefs);
            // Once checked out, the promo does not come back on the next run.
            Assert.DoesNotContain("OilRigPromo/", GameRun.Type("wait 1.5", "screen"));
        }

        [Fact]
        public void ProductIdsGoToTheirPlatformsStore()
        {
            IDs ids = FreshStore.Ids(new PlatformId { Id = "a", Platform = Platform.Android }, new PlatformId { Id = "i", Platform = Platform.Iphone }, new PlatformId { Id = "w", Platform = Platform.WindowsPhone });

            // Each id is keyed under its own store's name, in the order given.
            Assert.Equal(new[] { GooglePlay.Name + "=a", AppleAppStore.Name + "=i", WinRT.Name + "=w" }, ids.Select(p => p.Key + "=" + p.Value));
        }

        [Fact]
        public void PlatformIdGivesThePlatformsOwnIdOverTheGlobalOne()
        {
            var id = new WelbeVel.PlatformID { GlobalId = "g", platformID = new[] { new WelbeVel.PlatformID.ID { Id = "a", Platform = WelbeVel.PlatformID.Platform.Android } } };
            Assert.Equal("a", id.GetId());
        }

        [Fact]
        public void StoreReceiptMarksOnlyANonConsumableBought()
        {
            Start();
            Approved("Gold100");
            Approved("NoAds");
            // Deleting the saved flags leaves only the store's receipt, which marks the
            // non-consumable NoAds bought but not Gold100.
            PlayerPrefs.DeleteKey("IAPProduct_Gold100");
            PlayerPrefs.DeleteKey("IAPProduct_NoAds");

            Assert.False(IAPManager.Instance.GetProduct("Gold100").IsPurchased);
            Assert.True(IAPManager.Instance.GetProduct("NoAds").IsPurchased);
        }

        [Fact]
        public void OfferRotatesInOrderSkippingBoughtAndJustShownProductsOrPicksAtRandom()
        {
            Start();
            var offer = ScriptableObject.CreateInstance<TestOffer>();
            offer.IAPInfo = IAPInfo.LoadIAPInfo();
            // One entry with no weekday or times set, only the three products in order.
            offer.Offers.Add(new DailyOfferInfo { ProductIds = new List<string> { "Gold100", "Cash25000", "NoAds" } });

            // From index 0 the picks are Cash25000 and then NoAds; once Gold100 is bought, the
            // next pick passes over it to Cash25000.
            var picks = new List<string> { offer.Pick(), offer.Pick() };
            offer.IAPInfo.GetIAPProduct("Gold100").IsPurchased = true;
            picks.Add(offer.Pick());
            Assert.Equal(new[] { "Cash25000", "NoAds", "Cash25000" }, picks);

            offer.Offers[0].ProductOrder = ProductOrder.Random;
            // In random order, twenty picks never give the bought Gold100, while both other
            // products appear.
            picks = Enumerable.Range(0, 20).Select(i => offer.Pick()).ToList();
            Assert.Equal(new[] { "Cash25000", "NoAds" }, picks.Distinct().OrderBy(x => x));
        }
    }
}
