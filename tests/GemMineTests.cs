/*
 * Tests the gem mine purchase, its mining cycle and cart, the reward slots bought with collected
 * gems, the treasury chest slots, play time, currency packs and the spin-the-wheel screen.
 * Purchases go through a Store that pays only when ApproveNextPurchase was called first. Each test
 * starts through Start, which clears IAPManager's static store handles and resets
 * GemMineCollectedGems's private static loaded flag, so each run reads its collected-gem count
 * from its own prefs file. Open opens a menu by name, runs one frame and then types commands.
 * BoughtMine combines these into a fresh run with the mine already paid for.
 */
using System;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using WelbeVel;
using WelbeVel.GemMine;
using WelbeVel.Hub;
using WelbeVel.IAP;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using Xunit;

namespace Tests
{
    public class GemMineTests
    {
        /// <summary>
        /// Derives from IAPManager only to reach its static m_StoreController and
        /// m_StoreExtensionProvider fields, which Clear sets to null.
        /// </summary>
        class FreshStore : IAPManager
        {
            public static void Clear() { m_StoreController = null; m_StoreExtensionProvider = null; }
        }

        // A run of the game on a new prefs file; the collected-gem count is read again from it.
        static void Start(string prefs = null)
        {
            // The store handles are cleared before GameRun.Start, and the loaded flag is reset
            // after it.
            FreshStore.Clear();
            GameRun.Start(prefs ?? GameRun.NewPrefsPath());
            // Static fields outlive a run, so loaded is set false by reflection. If the field were
            // renamed, GetField would return null and SetValue would throw.
            typeof(GemMineCollectedGems).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>
        /// Opens the menu through MenuManager, waits one frame before typing, and returns the
        /// output of the typed commands.
        /// </summary>
        static string Open(string menu, params string[] lines)
        {
            MenuManager.Instance.OpenMenu(menu);
            Engine.Frame();
            return GameRun.Type(lines);
        }

        /// <summary>
        /// Approving the next purchase before clicking Buy makes that click complete the mine
        /// purchase. Returns the GemMineUI found afterwards.
        /// </summary>
        static GemMineUI BoughtMine()
        {
            Start();
            Store.ApproveNextPurchase();
            Open(Example.GemMine.MenuName, "click Canvas/GemMine/Mine/Buy");
            return UnityEngine.Object.FindObjectOfType<GemMineUI>();
        }

        /// <summary>
        /// Sums the first count gems, counting a gem of kind 0 as 1 and any other kind as 2. For
        /// example, {0, 1, 0} with count 2 gives 1 + 2 = 3. Take stops at the end of the array when
        /// count is larger.
        /// </summary>
        static int GemValue(int[] gems, int count)
        {
            return gems.Take(count).Sum(g => g == 0 ? 1 : 2);
        }

        /// <summary>
        /// Reads the reward save stored under the key GemMineRewards and parses it as XML.
        /// </summary>
        static GemMineRewards.GemMineRewardsSaveData SavedRewards()
        {
            return SecurePlayerPrefs.GetString("GemMineRewards").XmlDeserializeFromString<GemMineRewards.GemMineRewardsSaveData>();
        }

        [Fact]
        public void UnboughtMineShowsItsPriceAndAnUnpaidBuyChangesNothing()
        {
            Start();
            // Without an approval the store reports the purchase as unpaid. Buy, the price and
            // --:--:-- remain, there is no Collect button, and neither the product nor the mine
            // save is active.
            string screen = Open(Example.GemMine.MenuName, "click Canvas/GemMine/Mine/Buy", "screen");

            Assert.Contains("Store: purchase of com.navalcombat.gem_mine unpaid", screen);
            Assert.Contains("Mine/Price: Text \"€ 4.99\"", screen);
            Assert.Contains("Mine/Buy: [Button]", screen);
            Assert.Contains("Mine/TimeLeft: Text \"--:--:--\"", screen);
            Assert.DoesNotContain("Mine/Collect", screen);
            Assert.False(IAPManager.Instance.GetProduct("GemMine").IsPurchased);
            Assert.False(GemMineSaveData.Load().Active);
        }

        [Fact]
        public void MineOpenWhenItsPurchaseCompletesShowsCollectAndStarts()
        {
            // The menu is already open when the purchase completes, so the screen must switch to
            // Collect without being reopened.
            Start();
            Open(Example.GemMine.MenuName);
            Store.ApproveNextPurchase();
            IAPManager.Instance.BuyProduct("GemMine");
            string screen = GameRun.Type("screen");

            Assert.Contains("Mine/Collect: [Button]", screen);
            Assert.DoesNotContain("Mine/Buy", screen);
            Assert.True(GemMineSaveData.Load().Active);
        }

        [Fact]
        public void BoughtMineFillsOverItsCycleAndCollectingPaysAndStartsANewCycle()
        {
            GemMineUI mine = BoughtMine();
            // The mine's gem kinds are read once here and used to predict each cart value.
            int[] gems = GemMineSaveData.Load().Gems;
            // Two seconds in, 23:59:5x of the 24-hour cycle is left and the next gem is 04:47:5x
            // away. This matches five gems spaced 24 h / 5 = 4:48 apart.
            string screen = GameRun.Type("wait 2", "screen");
            Assert.Contains("Mine/TimeLeft: Text \"<Color=Green>23:59:5", screen);
            Assert.Contains("Mine/NextGem: Text \"<Color=Green>04:47:5", screen);
            Assert.Contains("Mine/Collect: [Button] (disabled)", screen);

            // Read as minutes, 12 * 60 + 1 = 721 puts the mine at about 12:01 plus the waits. The
            // gems at 4:48 and 9:36 are in the cart, the next one at 14:24 is 02:22:xx away, and
            // 11:58:xx of the cycle is left.
            mine.CheatTime = 12 * 60 + 1;
            screen = GameRun.Type("wait 6", "screen");
            Assert.Contains("Mine/InCart: Text \"<Color=Green>" + GemValue(gems, 2) + "/5</Color>\"", screen);
            Assert.Contains("Mine/TimeLeft: Text \"<Color=Green>11:58:", screen);
            Assert.Contains("Mine/NextGem: Text \"<Color=Green>02:22:", screen);
            Assert.Contains("Mine/Cart/CartGem2: Image", screen);
            Assert.DoesNotContain("CartGem3", screen);

            // 24 * 60 is the whole cycle. The screen taken before the click reads Inactive with
            // 00:00:00. Collect then pays all five gems into gold and into the collected total,
            // and saves a new active cycle.
            mine.CheatTime = 24 * 60;
            screen = GameRun.Type("frames 2", "screen", "click Canvas/GemMine/Mine/Collect");
            Assert.Contains("Mine/State: Text \"<Color=#B40000FF>Inactive</Color>\"", screen);
            Assert.Contains("Mine/NextGem: Text \"<Color=#B40000FF>00:00:00</Color>\"", screen);
            Assert.Equal(GemValue(gems, 5), Account.Instance.HardCurrency);
            Assert.Equal(GemValue(gems, 5), GemMineCollectedGems.CollectedGems);
            GemMineSaveData saved = GemMineSaveData.Load();
            Assert.True(saved.Active);
            // saved.Time is in ticks. Subtracting the current protected UTC ticks gives the time
            // left, which must be between 23.99 and 24 hours.
            Assert.InRange(new TimeSpan(saved.Time - ProtectedTime.GetUTCTime().Ticks).TotalHours, 23.99, 24);
        }

        [Fact]
        public void GemsInTheCartAreKeptWhenTheMineIsOpenedAgain()
        {
            BoughtMine();
            int[] gems = GemMineSaveData.Load().Gems;
            // After restarting from Engine.PrefsPath, the gem list must be unchanged. The cart
            // must spawn one Ruby clone for each 0 and one Diamond clone for each other value, in
            // the same order.
            GameRun.Quit();
            Start(Engine.PrefsPath);
            Open(Example.GemMine.MenuName);

            Assert.Equal(gems, GemMineSaveData.Load().Gems);
            Assert.Equal(gems.Select(g => g == 0 ? "Ruby(Clone)" : "Diamond(Clone)"),
                UnityEngine.Object.FindObjectOfType<GemMineUI>().GemImageSpawn.GetComponentsInChildren<GemItemUI>().Select(g => g.name));
        }

        [Fact]
        public void UnlockedRewardSlotGivesItsSpecialsAndFliesItsGoldIn()
        {
            Start();
            // 80 gems pass the 40 and 75 thresholds, so the first two slots are UnLocked and the
            // next target is 110.
            GemMineCollectedGems.AddCollectedGem(80);
            string screen = Open(Example.GemMine.MenuName, "click Canvas/GemMine/RewardTab", "screen");
            Assert.Contains("Rewards/NextReward: Text \"Next Reward 80/110\"", screen);
            Assert.Equal(new[] { RewardState.UnLocked, RewardState.UnLocked, RewardState.Locked, RewardState.Locked }, SavedRewards().GenerateRewards.Select(r => r.State));

            GeneratedRewardSaveData first = SavedRewards().GenerateRewards[0];
            // The slot's id names a SpecialType member, and that special's stock is read before
            // collecting.
            var special = (SpecialType)Enum.Parse(typeof(SpecialType), first.id);
            int stock = Account.Instance.SpecialPowerAmounts[special];
            // The click goes to the first RewardSlot(Clone) found. The eight-second wait runs
            // before the balances are read.
            GameRun.Type("click Canvas/GemMine/Rewards/Slots/RewardSlot(Clone)/Button", "wait 8");

            Assert.Equal(stock + first.ItemAmount, Account.Instance.SpecialPowerAmounts[special]);
            // A new prefs file starts with 0 gold, so the balance equals the slot's GoldAmount.
            Assert.Equal(first.GoldAmount, Account.Instance.HardCurrency);
            Assert.Equal(RewardState.Collected, SavedRewards().GenerateRewards[0].State);
            Assert.Equal(1, GemMineCollectedGems.CollectedRewards);
        }

        [Fact]
        public void TappingASlotTwiceCountsOneReward()
        {
            Start();
            GemMineCollectedGems.AddCollectedGem(80);
            Open(Example.GemMine.MenuName, "click Canvas/GemMine/RewardTab");
            // Two clicks on the same slot before the wait must count only one reward.
            GameRun.Type("click Canvas/GemMine/Rewards/Slots/RewardSlot(Clone)/Button", "click Canvas/GemMine/Rewards/Slots/RewardSlot(Clone)/Button", "wait 8");

            Assert.Equal(1, GemMineCollectedGems.CollectedRewards);
        }

        [Fact]
        public void WhenAllSlotsAreCollectedANewLockedSetIsMadeAndTheirGemsAreSpent()
        {
            Start();
            // 150 gems pass all four thresholds, the highest of which is 145.
            GemMineCollectedGems.AddCollectedGem(150);
            Open(Example.GemMine.MenuName, "click Canvas/GemMine/RewardTab");
            // Each slot's onClick is invoked directly, because all the slots share the name
            // RewardSlot(Clone).
            foreach (GemMineCollectButton slot in UnityEngine.Object.FindObjectsOfType<GemMineCollectButton>())
                slot.Button.onClick.Invoke();
            Engine.Wait(8);

            // The four slots spend 145 of the 150 gems, leaving 5. The new set is four Locked
            // slots and the target goes back to 40, shown as 5/40.
            Assert.Equal(5, GemMineCollectedGems.CollectedGems);
            Assert.Equal(4, GemMineCollectedGems.CollectedRewards);
            GeneratedRewardSaveData[] now = SavedRewards().GenerateRewards;
            Assert.Equal(4, now.Length);
            Assert.All(now, r => Assert.Equal(RewardState.Locked, r.State));
            Assert.Contains("NextReward: Text \"Next Reward 5/40\"", GameRun.Type("screen"));
        }

        [Fact]
        public void SlotThresholdsAndTheNextRewardTarget()
        {
            // GetRequiredGems goes up by 35 from 40.
            Assert.Equal(new[] { 40, 75, 110, 145 }, Enumerable.Range(0, 4).Select(GemMineCollectedGems.GetRequiredGems));
            // GetNextRequiredGems returns the first threshold above the count, so 40 gives 75 and
            // 80 gives 110. It stops at the last threshold, 145, for any count from 145 up.
            Assert.Equal(new[] { 40, 40, 75, 110, 110, 145, 145 }, new[] { 0, 39, 40, 75, 80, 145, 300 }.Select(GemMineCollectedGems.GetNextRequiredGems));
        }

        [Fact]
        public void TabsShowOneAtATime()
        {
            Start();
            // Only the chosen tab's children appear on screen.
            string screen = Open(Example.GemMine.MenuName, "click Canvas/GemMine/RewardTab", "screen");
            Assert.Contains("GemMine/Rewards/", screen);
            Assert.DoesNotContain("GemMine/Mine/", screen);

            screen = GameRun.Type("click Canvas/GemMine/MineTab", "screen");
            Assert.Contains("GemMine/Mine/", screen);
            Assert.DoesNotContain("GemMine/Rewards/", screen);
        }

        [Fact]
        public void TreasurySlotsCountOnlySlotChestsUpToMaxSlots()
        {
            Start();
            var treasury = Resources.Load<TreasuryItemsData>("WelbeVel/Treasury/TreasuryItems");
            treasury.Load();
            // One fixed Epic chest and three random chests are added. Only the random three count
            // as slot chests, at indexes 1 to 3, and the fixed chest at index 0 is left out.
            treasury.TreasureSaveData.Add(treasury.GetNewFixed("Epic", false));
            for (int i = 0; i < 3; i++)
                treasury.GetNewRandom(true, true);
            Assert.False(treasury.SlotsFull());
            Assert.Equal(new[] { 1, 2, 3 }, treasury.GetSavedSlotOnlyTreasureIndex());

            // A fourth random chest makes SlotsFull true. Load then returns five entries, the
            // fixed chest included.
            treasury.GetNewRandom(true, true);
            Assert.True(treasury.SlotsFull());
            Assert.Equal(5, treasury.Load().Count);
        }

        [Fact]
        public void PlayTimeAddsUpOverRuns()
        {
            string prefs = GameRun.NewPrefsPath();
            Start(prefs);
            // The first run's Time.time, cut to whole seconds, plus the second run's must equal
            // the stored play time.
            Engine.Wait(5);
            long first = (long)Time.time;
            GameRun.Quit();
            Start(prefs);

            Assert.Equal(first + (long)Time.time, ProtectedTime.GetPlayTime());
        }

        [Fact]
        public void CurrencyPackAddsItsGold()
        {
            Start();
            Store.ApproveNextPurchase();
            // A 500-gold pack on a new account gives 500 gold and records 500 under
            // PurchasedIAPCurrency.
            IAPManager.Instance.BuyProduct("Gold500");

            Assert.Equal(500, Account.Instance.HardCurrency);
            Assert.Equal(500, SecurePlayerPrefs.GetInt("PurchasedIAPCurrency"));
        }

        [Fact]
        public void SwitchFlipsBetweenTheWheelsAndSpinIsEnabledOnlyWithSpins()
        {
            Start();
            // One ChangeWheel click shows the premium wheel. After two seconds every IAP buy
            // button sits at TweenEndPos x, to three decimals, and Spin is disabled for a new
            // account.
            string screen = Open(Example.GemMine.SpinMenu, "click Canvas/SpinTheWheel/ChangeWheel", "wait 2", "screen");
            var change = UnityEngine.Object.FindObjectOfType<ChangeSpinType>();

            Assert.Contains("SpinTheWheel/Sign: Image PremiumSign", screen);
            Assert.Contains("SpinTheWheel/Title: Text \"PREMIUM SPINS\"", screen);
            Assert.Contains("SpinTheWheel/ChangeWheel/Text: Text \"DAILY SPINS\"", screen);
            Assert.DoesNotContain("SpinTheWheel/FreeWheel", screen);
            Assert.Contains("SpinTheWheel/Spin: [Button] (disabled)", screen);
            Assert.All(change.IAPBuyButtons, b => Assert.Equal(change.TweenEndPos.position.x, b.transform.position.x, 3));

            // "\r" is stripped so the newline right after [Button] proves that no (disabled)
            // suffix follows.
            screen = GameRun.Type("click Canvas/SpinTheWheel/ChangeWheel", "wait 2", "screen");
            Assert.Contains("SpinTheWheel/Title: Text \"DAILY SPINS\"", screen);
            Assert.Contains("SpinTheWheel/FreeWheel/Gold", screen);
            Assert.Contains("SpinTheWheel/Spin: [Button]\n", screen.Replace("\r", ""));
            Assert.All(change.IAPBuyButtons, b => Assert.Equal(change.TweenStartPos.position.x, b.transform.position.x, 3));
        }

        [Fact]
        public void LeavingThePremiumWheelSnapsBackToTheFreeOne()
        {
            Start();
            Open(Example.GemMine.SpinMenu, "click Canvas/SpinTheWheel/ChangeWheel", "wait 2");
            var change = UnityEngine.Object.FindObjectOfType<ChangeSpinType>();
            // An item effect is lit first so the test can check that leaving the screen turns it
            // off.
            change.FreeWheelScript.ItemEffects[0].SetActive(true);
            // Back must log no error, and must leave the free wheel shown and enabled, the button
            // text reading DAILY SPINS and the buttons back at TweenStartPos.
            Assert.DoesNotContain("Error", GameRun.Type("click Canvas/SpinTheWheel/Back"));
            Assert.False(change.gameObject.activeSelf);

            Assert.False(change.FreeWheelScript.ItemEffects[0].activeSelf);
            Assert.True(change.FreeWheel.activeSelf);
            Assert.False(change.IAPWheel.activeSelf);
            Assert.True(change.FreeWheelScript.enabled);
            Assert.Equal("DAILY SPINS", change.IAPSpinBtnText.text);
            Assert.All(change.IAPBuyButtons, b => Assert.Equal(change.TweenStartPos.position.x, b.transform.position.x, 3));
        }

        [Fact]
        public void GlowShowsWhileAnySpinsAreLeft()
        {
            Start();
            Open("MainMenu");
            var glow = UnityEngine.Object.FindObjectOfType<DailySpinGlow>();
            // A new account has spins, so the glow shows. Zeroing the free count hides it, and 3
            // premium spins show it again, each time after CheckSpins.
            Assert.True(glow.Glow.activeSelf);

            SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", 0);
            glow.CheckSpins();
            Assert.False(glow.Glow.activeSelf);

            SecurePlayerPrefs.SetInt("SpinTheWheel_IAPSpins", 3);
            glow.CheckSpins();
            Assert.True(glow.Glow.activeSelf);
        }
    }
}
