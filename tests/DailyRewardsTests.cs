/*
 * Runs the daily-reward features through a full game start and checks what they save and show: the
 * protected clock, the calendar slots, the seven day cards, the fly-in feedback and the component
 * pool. Most tests seed prefs through Start's callback before the scenes load, click through
 * GameRun.Type, and then read the saved state back with the helpers below. Calendar data is stored
 * as JSON and day-card claims and ship stats as XML, so each reader must use the same serializer
 * and key as its writer. Tests begin from a reset engine, and all but the pool test use a new
 * prefs path, so saved state does not carry over.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Example;
using StandIn;
using UnityEngine;
using WelbeVel;
using WelbeVel.DailyReward;
using WelbeVel.Garage;
using WelbeVel.GamerServices.DailyReward.Controller;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.GamerServices.DailyReward.Service;
using WelbeVel.GamerServices.DailyReward.View;
using WelbeVel.Pool.Impl;
using WelbeVel.Serialize;
using WelbeVel.Services.Impl;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using WelbeVel.Utility;
using Xunit;

namespace Tests
{
    public class DailyRewardsTests
    {
        // The game from its start, on prefs of its own (the language pop-up seen) that setPrefs may fill first; the time server
        // is down unless the test starts one. calendar: the calendar may open by itself.
        static void Start(Action setPrefs = null, bool calendar = false)
        {
            // A new prefs file on every call, so a second Start in one test sees only what its own
            // callback writes.
            GameRun.Reset(GameRun.NewPrefsPath());
            // Port 0 lets the OS choose a free loopback port, and Stop releases it straight away.
            // The URL then names a port where nothing listens until TimeServer.Start binds it.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            ServerTimeChecker.Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            // Assigned on every call, since a static field keeps whatever an earlier test set.
            DailyRewardInitialize._showOnlyOnes = !calendar;
            // All prefs, including those from setPrefs, are written before Scenes.Start so that
            // the loaded scenes find them.
            PlayerPrefs.SetInt("AskedLanguage", 1);
            if (setPrefs != null)
                setPrefs();
            Scenes.Start();
            // Gives the menus that open by themselves time to appear before any assertion.
            Engine.Wait(1.5f);
        }

        static bool Shows(string menu)
        {
            // Looks only at a direct child of Canvas and its own active flag, whatever the state
            // of its parents.
            return GameObject.Find("Canvas").transform.Find(menu).gameObject.activeSelf;
        }

        static void Within(DateTime expected, DateTime actual, double seconds)
        {
            // Symmetric tolerance. With seconds 5, a value 3 s late passes and one 6 s late fails.
            Assert.InRange((actual - expected).TotalSeconds, -seconds, seconds);
        }

        static DailyRewardsUI.RewardsSaveData Calendar()
        {
            // Same key and JSON format that SaveCalendar writes.
            return SecurePlayerPrefs.GetString("DailyRewardsUI").JsonDeserializeFromString<DailyRewardsUI.RewardsSaveData>();
        }

        static RewardState[] States()
        {
            // Slot states in saved order; index 0 is the first day.
            return Calendar().GenerateRewards.Select(x => x.State).ToArray();
        }

        static void SaveCalendar(int collected, DateTime nextUnlock, int unlocked = 0)
        {
            // A LastUnlockTime in the future keeps the load from unlocking a slot. A past time, or
            // MinValue, lets it unlock the next one.
            var data = new DailyRewardsUI.RewardsSaveData { LastUnlockTime = nextUnlock.Ticks };
            // The state is chosen by index. With collected 2 and unlocked 2, this gives Collected,
            // Collected, UnLocked, UnLocked, Locked, Locked. The sixth slot is the ussgato ship
            // slot, and every slot is worth 10.
            data.GenerateRewards = new[] { "gold", "cash", "gold", "cash", "gold", "ussgato" }.Select((id, i) =>
                new GeneratedRewardSaveData { id = id, ItemAmount = 10, State = i < collected ? RewardState.Collected : i < collected + unlocked ? RewardState.UnLocked : RewardState.Locked }).ToArray();
            SecurePlayerPrefs.SetString("DailyRewardsUI", data.JsonSerializeToString());
        }

        // The day cards' prefs: the day reached hoursAgo, the first claimed days claimed.
        static Action DayCards(int day, int hoursAgo, int claimed)
        {
            return () =>
            {
                PlayerPrefs.SetInt("REWARDED_DAY_PREFIX", day);
                // The time is written as local time in en-GB format, hoursAgo hours back from now.
                PlayerPrefs.SetString("LAST_REWARDED_TIME_PREFIX", DateTime.Now.AddHours(-hoursAgo).ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")));
                // Seven flags with the first claimed set true. For example, claimed 2 gives true,
                // true, then five false.
                SecurePlayerPrefs.SetString("claimedRewards", Enumerable.Range(0, 7).Select(i => i < claimed).ToArray().XmlSerializeToString());
            };
        }

        static bool[] Claimed()
        {
            return SecurePlayerPrefs.GetString("claimedRewards").XmlDeserializeFromString<bool[]>();
        }

        static bool Unlocked(string ship)
        {
            // The ?. and == true make the ship count as locked when deserialization yields null.
            return SecurePlayerPrefs.GetString(ship + "_Stats").XmlDeserializeFromString<ShipStats>()?.Unlocked == true;
        }

        static void SaveUpgradedShip(string ship)
        {
            // Default stats with the first upgrade raised to 3, so a grant that rewrites the stats
            // would show up as a different level.
            ShipStats stats = CharacterShip.CreateDefaultShipsStats(true);
            stats.Upgrades[0].Level = 3;
            SecurePlayerPrefs.SetString(ship + "_Stats", stats.XmlSerializeToString());
        }

        static int FirstUpgrade(string ship)
        {
            return SecurePlayerPrefs.GetString(ship + "_Stats").XmlDeserializeFromString<ShipStats>().Upgrades[0].Level;
        }

        [Fact]
        public void ProtectedClockStartsFromItsSavedTimeCountsAndRetriesTheServer()
        {
            var saved = new DateTime(2020, 1, 1);
            // Saved server time from 2020. The clock must start from it rather than from the
            // device time.
            Start(() => SecurePlayerPrefs.SetString("ProtectorTimeData", new ProtectedTime.TimeProtectorData { HasServerTime = true, Time = saved.Ticks }.XmlSerializeToString()));
            Within(saved, ProtectedTime.GetUTCTime(), 30);
            DateTime before = ProtectedTime.GetUTCTime();
            Engine.Wait(10);
            // Ten waited seconds must move the clock about ten seconds on from the saved time.
            Within(before.AddSeconds(10), ProtectedTime.GetUTCTime(), 1.5);

            // Starts listening on the URL that Start pointed at a closed port.
            Assert.True(TimeServer.Start(ServerTimeChecker.Url));
            // One second per frame, so the 181-second wait covers the server retry in 181 frames.
            Engine.FrameTime = 1;
            // The finally block stops the server and restores 30 frames per second even if the
            // wait throws.
            try { Engine.Wait(181); }
            finally { TimeServer.Stop(); Engine.FrameTime = 1f / 30; }
            // Asked at 180 s; the clock then counts on the frames' seconds.
            Within(DateTime.UtcNow, ProtectedTime.GetUTCTime(), 20);
            // The saved data must now hold the server's time, not the 2020 value.
            var data = SecurePlayerPrefs.GetString("ProtectorTimeData").XmlDeserializeFromString<ProtectedTime.TimeProtectorData>();
            Within(DateTime.UtcNow, new DateTime(data.Time), 5);
        }

        [Fact]
        public void ProtectedClockKeepsTheDeviceTimeWithoutServerTime()
        {
            Start();

            // With no saved time and no server, the clock follows the device's UTC time but is not
            // reported valid.
            Within(DateTime.UtcNow, ProtectedTime.GetUTCTime(), 15);
            Assert.False(ProtectedTime.IsTimeValid());
        }

        [Fact]
        public void CalendarOpensByItselfAndCollectingFliesTheGoldToTheAccount()
        {
            // A new prefs file has no calendar, and the calendar opens once Start lets it.
            Start(calendar: true);
            Assert.True(Shows("DailyRewards"));

            GameRun.Type("click Canvas/DailyRewards/Days/Slot(Clone)/Open/Collect");
            // The gold icon is on screen as soon as the collect is clicked; the account is checked
            // only after the fly-in has had 5 s.
            Assert.Contains("Canvas/FeedBack/Icon(Clone): Image GoldIcon", GameRun.Type("screen"));
            Engine.Wait(5);
            Assert.Equal(10, Account.Instance.HardCurrency);
            Assert.Contains("Canvas/Wallet/Gold: Text \"Gold 10\"", GameRun.Type("screen"));
            Assert.False(Shows("DailyRewards"));
            Assert.Equal(RewardState.Collected, States()[0]);
        }

        [Fact]
        public void CalendarStaysOpenWhileAnotherSlotWaits()
        {
            // Two slots are collected and two wait unlocked, with the next unlock 20 h away.
            // Collecting one still leaves one waiting, so the calendar must stay open until the
            // second is collected.
            Start(() => SaveCalendar(2, DateTime.UtcNow.AddHours(20), 2), true);

            GameRun.Type("click Canvas/DailyRewards/Days/Slot(Clone)/Open/Collect");
            Engine.Wait(5);
            Assert.True(Shows("DailyRewards"));
            GameRun.Type("click Canvas/DailyRewards/Days/Slot(Clone)/Open/Collect");
            Engine.Wait(5);
            Assert.False(Shows("DailyRewards"));
        }

        [Fact]
        public void CalendarKeepsCollectedSlotsAndUnlocksOneSlotPerDay()
        {
            // The next unlock lies in the future, so nothing unlocks and the calendar stays shut.
            Start(() => SaveCalendar(1, DateTime.UtcNow.AddHours(20)), true);
            Assert.False(Shows("DailyRewards"));
            Assert.Equal(new[] { RewardState.Collected, RewardState.Locked }, States().Take(2));

            // Three days past still unlocks only one slot. The next unlock is then set a day after
            // the protected clock's current time.
            Start(() => SaveCalendar(1, DateTime.UtcNow.AddDays(-3)), true);
            Assert.True(Shows("DailyRewards"));
            Assert.Equal(new[] { RewardState.Collected, RewardState.UnLocked, RewardState.Locked }, States().Take(3));
            Within(ProtectedTime.GetUTCTime().AddDays(1), new DateTime(Calendar().LastUnlockTime), 5);
            // Checking again must not unlock slot three, because LastUnlockTime now lies a day
            // ahead.
            UnityEngine.Object.FindObjectOfType<DailyRewardsUI>().CheckRewardsState();
            Assert.Equal(RewardState.Locked, States()[2]);
        }

        [Fact]
        public void CalendarShipSlotUnlocksTheGato()
        {
            // Five slots are collected and MinValue lets the sixth, the ship slot, unlock.
            Start(() => SaveCalendar(5, DateTime.MinValue), true);
            Assert.False(Unlocked("USSGato"));

            GameRun.Type("click Canvas/DailyRewards/Final/Open/Collect");
            Engine.Wait(2);
            Assert.True(Unlocked("USSGato"));
            // The shop's in-memory list must show the ship unlocked too, not only the saved stats.
            Assert.True(ItemSelect<GaragePlayer>.GetInstance("Shop").Items.Find(x => x.ShipID == "USSGato").ShipStats.Unlocked);
        }

        [Fact]
        public void CalendarShipSlotKeepsTheGatosUpgrades()
        {
            // The upgraded stats are saved before the start, so the grant has to keep level 3.
            Start(() => { SaveCalendar(5, DateTime.MinValue); SaveUpgradedShip("USSGato"); }, true);

            GameRun.Type("click Canvas/DailyRewards/Final/Open/Collect");
            Engine.Wait(2);
            Assert.Equal(3, FirstUpgrade("USSGato"));
        }

        [Fact]
        public void CalendarsSecondBatchIsDrawnFromTheRandomRewards()
        {
            // All six slots are collected, so the load starts a new batch from day 6.
            Start(() => SaveCalendar(6, DateTime.MinValue), true);

            Assert.Equal(6, Calendar().Day);
            Assert.Equal(RewardState.UnLocked, States()[0]);
            Assert.All(Calendar().GenerateRewards, x => Assert.NotEqual("ussgato", x.id));
        }

        [Fact]
        public void CalendarsLaterBatchTakesTheDaysFromItsDay()
        {
            // Only a reset; the data asset is built and queried directly without starting the
            // game.
            GameRun.Reset(GameRun.NewPrefsPath());
            var data = ScriptableObject.CreateInstance<DailyRewardsData>();
            // Days 0 to 5 are Gold and days 6 to 11 are USSGato; the random list holds only Cash.
            data.Days.AddRange(Enumerable.Repeat(Resources.Load<RewardBase>("WelbeVel/DailyReward/Gold"), 6));
            data.Days.AddRange(Enumerable.Repeat(Resources.Load<RewardBase>("WelbeVel/DailyReward/USSGato"), 6));
            data.RandomRewards.Add(Resources.Load<RewardBase>("WelbeVel/DailyReward/Cash"));

            // With 6 and 6, every reward is ussgato. So this batch is taken from Days from index 6
            // on, and not from RandomRewards.
            Assert.All(data.GenerateRewards(6, 6), x => Assert.Equal("ussgato", x.id));
        }

        [Fact]
        public void DayCardsCountUpAfterADayAwayAndTheClaimPaysTheCard()
        {
            // More than a day but less than two since day 1 was reached, with day 1 claimed, so
            // the day 2 card waits.
            Start(DayCards(1, 25, 1));
            Assert.True(Shows("DailyLogin"));
            Assert.False(Shows("MainMenu"));
            string screen = GameRun.Type("screen");
            Assert.Contains("DailyLogin/Day1/Claimed", screen);
            Assert.Contains("DailyLogin/Day2/Current/Claim", screen);
            Assert.Contains("DailyLogin/Day3/Locked", screen);

            GameRun.Type("click Canvas/DailyLogin/Day2/Current/Claim");
            // The day 2 claim pays 5 gold at once, with no fly-in wait.
            Assert.Equal(5, Account.Instance.HardCurrency);
            Assert.Equal(2, PlayerPrefs.GetInt("REWARDED_DAY_PREFIX"));
            Assert.Equal(new[] { true, true, false }, Claimed().Take(3));
            // After 2.5 s the cards close and the main menu takes over.
            Engine.Wait(2.5f);
            Assert.False(Shows("DailyLogin"));
            Assert.True(Shows("MainMenu"));
        }

        [Fact]
        public void DayCardsLastCardGivesTheShip()
        {
            // Day 6 is reached and claimed, so 25 h later the day 7 card is current.
            Start(DayCards(6, 25, 6));
            GameRun.Type("click Canvas/DailyLogin/Day7/Current/Claim");
            Assert.True(Unlocked("Lexington"));
        }

        [Fact]
        public void DayCardsLastCardKeepsTheShipsUpgrades()
        {
            Start(() => { DayCards(6, 25, 6)(); SaveUpgradedShip("Lexington"); });
            GameRun.Type("click Canvas/DailyLogin/Day7/Current/Claim");
            Assert.Equal(3, FirstUpgrade("Lexington"));
        }

        [Fact]
        public void DayCardsRewardIsNoLongerAvailableOnceGranted()
        {
            GameRun.Reset(GameRun.NewPrefsPath());
            // Built by hand, without scenes, on the freshly reset prefs.
            var controller = new DailyRewardController { Model = new DailyRewardModel(), View = new GameObject("View").AddComponent<DailyRewardMessage>(), Service = new DailyRewardService { LoadSave = new PlayerPrefsLoadSave() } };
            controller.Init(7, true, true);

            // Init leaves day 1 saved and no reward available.
            Assert.Equal(1, PlayerPrefs.GetInt("REWARDED_DAY_PREFIX"));
            Assert.False(controller.RewardAvailable);
        }

        [Fact]
        public void DayCardsViewHearsClaimsOnlyWhileShown()
        {
            // Day 2 is already claimed, so nothing waits and the cards stay shut.
            Start(DayCards(2, 1, 2));
            var view = GameObject.Find("Canvas").transform.Find("DailyLogin").GetComponent<DailyRewardUI>();
            // Counts the handlers on the static event that belong to this view, since handlers on
            // a static event stay until they are removed.
            Func<int> handlers = () => DailyRewardModel.OnRewardClaimed.GetInvocationList().Count(d => d.Target == (object)view);
            Assert.Equal(0, handlers());

            MenuManager.Instance.OpenMenu("DailyLogin");
            Assert.Equal(1, handlers());
            MenuManager.Instance.CloseMenu("DailyLogin");
            Assert.Equal(0, handlers());
        }

        [Theory]
        [InlineData(3, 49, 2)]
        [InlineData(7, 25, 7)]
        public void DayCardsStartOverAfterTwoDaysAwayOrAfterTheLastDay(int day, int hoursAgo, int claimed)
        {
            Start(DayCards(day, hoursAgo, claimed));

            Assert.Equal(1, PlayerPrefs.GetInt("REWARDED_DAY_PREFIX"));
            Assert.DoesNotContain(true, Claimed());
            string screen = GameRun.Type("screen");
            Assert.Contains("DailyLogin/Day1/Current/Claim", screen);
            Assert.Contains("DailyLogin/Day2/Locked", screen);
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(2, false)]
        public void DayCardsMessageOpensThemWhileTheDaysCardWaits(int claimed, bool opens)
        {
            // Reached 1 h ago. With only one day claimed, the day 2 card still waits and the cards
            // open; with two claimed, the main menu shows instead.
            Start(DayCards(2, 1, claimed));

            Assert.Equal(opens, Shows("DailyLogin"));
            Assert.NotEqual(opens, Shows("MainMenu"));
        }

        [Fact]
        public void ClaimedDaysAreSavedAndStartOverOnReset()
        {
            GameRun.Reset(GameRun.NewPrefsPath());
            // Two models on the same prefs: the second must read what the first saved. Reset then
            // writes three false flags, which new bool[3] matches.
            var model = new DailyRewardModel { MaxDays = 3 };
            model.Init();
            model.ClaimReward(1);

            var next = new DailyRewardModel { MaxDays = 3 };
            next.Init();
            Assert.True(next.RewardClaimed(1));
            Assert.False(next.RewardClaimed(0));
            next.Reset();
            Assert.Equal(new bool[3], Claimed());
        }

        [Fact]
        public void FlyInPoolsItsIconsCreditsEachArrivalAndTheRemainderAtOnce()
        {
            Start();
            var pool = UnityEngine.Object.FindObjectOfType<FeedBackManager>().GetComponent<ComponentPool>();
            // The feedback pool starts with three icons.
            Assert.Equal(3, pool.Count);

            // Pays 103 cash through the fly-in with its limit set at 10.
            FeedBackManager.spawnFeedback(new FeedBackInfo().setType(FeedBackInfo.FeedBackType.Cash).setAmount(103).setSpeed(10).setCurveOffsetX(5).setLimitFeedback(true).setLimitAmount(10));
            Engine.Frames(15);
            // After 15 frames the soft currency is 3 and every pooled icon is in use.
            Assert.Equal(3, Account.Instance.SoftCurrency);
            Assert.Equal(0, pool.Count);
            Engine.Wait(20);
            // After 20 s the full 103 is credited, and the pool holds 10 icons, more than the 3 it
            // started with.
            Assert.Equal(103, Account.Instance.SoftCurrency);
            Assert.Equal(10, pool.Count);
        }

        [Fact]
        public void PoolHandsOutItsItemsAndTakesBackTheAutomaticOnes()
        {
            Engine.Reset();
            var pool = new GameObject("Pool").AddComponent<ComponentPool>();
            // Two items; Pop(true) marks an item as one the pool takes back.
            pool.Instantiation(new GameObject("Item").AddComponent<PoolableItem>(), 2, false);
            var automatic = (PoolableItem)pool.Pop(true);
            var manual = (PoolableItem)pool.Pop();
            Assert.Equal(0, pool.Count);
            Assert.True(automatic.gameObject.activeSelf);
            // Popping the empty pool still returns an item, and that item is not parented under
            // the pool.
            Assert.NotEqual(pool.transform, pool.Pop().Transform.parent);

            // Ready returns only the automatic item: the count is 1, it is inactive again, and the
            // next Pop hands it back.
            automatic.Ready();
            manual.Ready();
            Assert.Equal(1, pool.Count);
            Assert.False(automatic.gameObject.activeSelf);
            Assert.Same(automatic, pool.Pop());
        }
    }
}
