/*
 * Tests the garage ship-select screen by clicking paths under Canvas through GameRun, then
 * checking the GarageMenu item on show, the Account balances and the buttons and labels that
 * follow. The persistence tests keep the path from GameRun.NewPrefsPath, call GameRun.Quit, start
 * the same path again and read the state back. Click, Find and ShownText resolve every path from
 * the object named Canvas. Prices, levels and gold amounts are set or checked in the tests
 * themselves, so the numbers traced in each test follow from its own asserts.
 */
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.UI;
using Xunit;

namespace Tests
{
    public class GarageTests
    {
        /// <summary>
        /// Looks up the ItemSelect instance registered as "Shop" on every read, so after a restart
        /// it returns the current run's menu rather than one captured earlier.
        /// </summary>
        static GarageMenu Garage
        {
            get { return (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop"); }
        }

        /// <summary>
        /// Sends one click command per path, in the order given, with Canvas/ put in front of each.
        /// It joins whatever GameRun.Type returns for each click into one string, and returns an
        /// empty string when no paths are given.
        /// </summary>
        static string Click(params string[] paths)
        {
            string output = "";
            foreach (string path in paths)
                output += GameRun.Type("click Canvas/" + path);
            return output;
        }

        /// <summary>
        /// The path is relative to Canvas, so it must not start with Canvas/. Transform.Find
        /// returns null for a missing child, and the .gameObject access then throws.
        /// </summary>
        static GameObject Find(string path)
        {
            return GameObject.Find("Canvas").transform.Find(path).gameObject;
        }

        /// <summary>
        /// Returns the label exactly as formatted, so asserts compare strings such as "12,000" and
        /// not numbers.
        /// </summary>
        static string ShownText(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void BrowsingShowsPricesAndTheShownShipIsTheSelectionNextRun()
        {
            // A new prefs file starts on the first ship, whose ID is USSFletcher.
            string prefs = GameRun.NewPrefsPath();
            GameRun.Start(prefs);
            GameRun.ShowMainMenu();
            Assert.Equal("USSFletcher", Garage.CurrentItem.ShipID);

            // Next moves one ship on, to the Gato. Its name, gold price and comma-grouped cash
            // price are shown while it is still unbought.
            Click("MainMenu/ShipSelect/Next");
            Assert.Equal("USS Gato", ShownText("MainMenu/ShipSelect/ShipName"));
            Assert.Equal("60", ShownText("MainMenu/ShipSelect/GoldPrice"));
            Assert.Equal("12,000", ShownText("MainMenu/ShipSelect/CashPrice"));

            // Switching to the Axis side and stepping back once lands on Hiryu, which is still on
            // show when this run quits.
            Click("MainMenu/ShipSelect/Faction/Axis", "MainMenu/ShipSelect/Previous");
            Assert.Equal("Hiryu", Garage.CurrentItem.ShipID);
            GameRun.Quit();

            // Restarting on the same prefs file brings back the ship that was on show at quit.
            GameRun.Start(prefs);
            GameRun.ShowMainMenu();
            Assert.Equal("Hiryu", Garage.CurrentItem.ShipID);
            // quitting put back the locked ship left on show on the other side
            Click("MainMenu/ShipSelect/Faction/Allies");
            Assert.Equal("USSFletcher", Garage.CurrentItem.ShipID);
            // The stored account index is checked directly as well, and it still points at the
            // first ship.
            Assert.Equal(0, Account.Instance.CurrentShipIndex);
        }

        [Fact]
        public void BuyingWithGoldTakesThePriceAndUnlocksTheShipForGood()
        {
            string prefs = GameRun.NewPrefsPath();
            GameRun.Start(prefs);
            GameRun.ShowMainMenu();
            // With 100 gold, the Gato's 60-gold price leaves 100 - 60 = 40.
            Account.Instance.HardCurrency = 100;

            Click("MainMenu/ShipSelect/Next");
            // Play is disabled while a locked ship is on show, and it becomes usable once the ship
            // is bought.
            Assert.False(Find("MainMenu/Play").GetComponent<UIButton>().Interactable);
            Click("MainMenu/ShipSelect/Buy/BuyGold");

            Assert.Equal(40, Account.Instance.HardCurrency);
            Assert.True(Garage.CurrentItem.ShipStats.Unlocked);
            Assert.True(Find("MainMenu/Play").GetComponent<UIButton>().Interactable);
            // After the gold purchase the cash-buy button is hidden.
            Assert.False(Find("MainMenu/ShipSelect/Buy/BuyCash").activeSelf);
            GameRun.Quit();

            GameRun.Start(prefs);
            GameRun.ShowMainMenu();
            // Items[1] is the Gato bought above, and Items[2] is still locked, so only the bought
            // ship was unlocked.
            Assert.True(Garage.Items[1].ShipStats.Unlocked);
            Assert.False(Garage.Items[2].ShipStats.Unlocked);
        }

        [Fact]
        public void AStoreOnlyShipShowsOnlyItsStoreButtons()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();

            // Hiryu shows its IAP panel and hides the gold/cash Buy panel.
            Click("MainMenu/ShipSelect/Faction/Axis", "MainMenu/ShipSelect/Previous");

            Assert.Equal("Hiryu", Garage.CurrentItem.ShipID);
            Assert.True(Find("MainMenu/ShipSelect/IAP").activeSelf);
            Assert.False(Find("MainMenu/ShipSelect/Buy").activeSelf);
        }

        [Fact]
        public void ShortOfGoldOffersTheShopShortOfCashOnlySaysSoAndNothingIsTaken()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            // 50 gold is under the Gato's 60, and 11,000 cash is under its 12,000, so both
            // purchases fall short.
            Account.Instance.HardCurrency = 50;
            Account.Instance.SoftCurrency = 11000;

            // When cash is short, the message box offers only Okay, with no Yes button.
            Click("MainMenu/ShipSelect/Next", "MainMenu/ShipSelect/Buy/BuyCash");
            Assert.True(Find("MessageBox/Okay").activeSelf);
            Assert.False(Find("MessageBox/Yes").activeSelf);

            // When gold is short, answering Yes opens the Shop on its first tab (index 0). Neither
            // balance changes and the ship stays locked.
            Click("MessageBox/Okay", "MainMenu/ShipSelect/Buy/BuyGold", "MessageBox/Yes");
            Assert.True(Find("Shop").activeSelf);
            Assert.Equal(0, Find("Shop").GetComponent<UISwitchMenu>().SelectedIndex);
            Assert.Equal(50, Account.Instance.HardCurrency);
            Assert.Equal(11000, Account.Instance.SoftCurrency);
            Assert.False(Garage.CurrentItem.ShipStats.Unlocked);
        }

        [Fact]
        public void UpgradingRaisesTheLevelByOneAtTheNextPriceUntilFull()
        {
            string prefs = GameRun.NewPrefsPath();
            GameRun.Start(prefs);
            GameRun.ShowMainMenu();
            // Starts with 8,000 cash and 30 gold, which pay for all five armor levels traced
            // below.
            Account.Instance.SoftCurrency = 8000;
            Account.Instance.HardCurrency = 30;

            // The first level costs 8000 - 7500 = 500 cash, and the button then shows the next
            // price, 1000.
            Click("MainMenu/ShipSelect/Stats/Armor", "Upgrades/Slots/Armor/Buy");
            Assert.Equal(1, Garage.CurrentItem.ShipStats.GetUpgrade(UpgradeSlotType.Armor).Level);
            Assert.Equal(7500, Account.Instance.SoftCurrency);
            Assert.Equal("1000", ShownText("Upgrades/Slots/Armor/Buy/Text"));

            // Three more buys bring armor to level 4 and spend 7,000 more, leaving 500. The button
            // then shows a gold price for the last level.
            Click("Upgrades/Slots/Armor/Buy", "Upgrades/Slots/Armor/Buy", "Upgrades/Slots/Armor/Buy");
            Assert.True(Find("Upgrades/Slots/Armor/Buy/Gold").activeSelf);
            // The fifth level costs 30 - 10 = 20 gold and leaves cash at 500. At the top level the
            // button reads Full and is disabled.
            Click("Upgrades/Slots/Armor/Buy");
            Assert.Equal(500, Account.Instance.SoftCurrency);
            Assert.Equal(10, Account.Instance.HardCurrency);
            Assert.Equal("Full", ShownText("Upgrades/Slots/Armor/Buy/Text"));
            Assert.False(Find("Upgrades/Slots/Armor/Buy").GetComponent<UIButton>().Interactable);
            GameRun.Quit();

            GameRun.Start(prefs);
            GameRun.ShowMainMenu();
            // The level reached, 5, is read back in the next run.
            Assert.Equal(5, Garage.CurrentItem.ShipStats.GetUpgrade(UpgradeSlotType.Armor).Level);
        }

        [Fact]
        public void SelectingASlotPreviewsItsNextLevelOnTheStatBars()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            PlayerShipData data = Garage.CurrentItem.PlayerShipData;

            // The one-second wait gives the bars time to fill before they are read.
            Click("MainMenu/ShipSelect/Stats/Speed", "Upgrades/Slots/Speed");
            Engine.Wait(1);

            // At level 0 the Upgrade bar previews the next level at 20% of the way from
            // SpeedLvlMin to SpeedLvlMax. The unselected Armor slot shows 0 and the Current bar
            // sits at SpeedLvlMin; comparisons use three decimals.
            Assert.Equal(Mathf.Lerp(data.SpeedLvlMin, data.SpeedLvlMax, 0.2f), Find("Upgrades/Slots/Speed/Upgrade").GetComponent<Image>().fillAmount, 3);
            Assert.Equal(0f, Find("Upgrades/Slots/Armor/Upgrade").GetComponent<Image>().fillAmount);
            Assert.Equal(data.SpeedLvlMin, Find("Upgrades/Slots/Speed/Current").GetComponent<Image>().fillAmount, 3);
        }

        [Fact]
        public void TheShipWearsTheGunsOfItsUpgradeLevel()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            GaragePlayer ship = Garage.CurrentItem;

            // Builds the level-5 primary-gun set directly. The extra frame runs before the guns
            // are listed.
            ship.CreateNewSet(UpgradeSlotType.PrimairyGun, 5, true);
            Engine.Frame();

            // The "(Clone)" suffix is stripped so the names can be compared with fixed strings, in
            // the order GetComponentsInChildren returns them.
            string[] guns = System.Array.ConvertAll(ship.GetComponentsInChildren<Gun>(), x => x.name.Replace("(Clone)", ""));
            Assert.Equal(new[] { "SideGunsD1", "SideGunsD1", "PrimaryManualGunsA3", "PrimaryManualGunsA3" }, guns);
        }

        [Fact]
        public void StatBarsShowTheShipDataAtItsLevelPlusTheCommander()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            // The first ship shows armor 30 with no commander. Setting commander index 1 raises it
            // to 35, and the label updates without another click.
            Assert.Equal("30", ShownText("MainMenu/ShipSelect/Stats/Armor/Value"));

            Account.Instance.CurrentCommandorIndex = 1;
            Assert.Equal("35", ShownText("MainMenu/ShipSelect/Stats/Armor/Value"));
        }

        [Fact]
        public void StatBarsShownOnlyAfterTheShipIsChosenShowItsLevel()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            // The ShipStatsUI is wired up while its object is inactive, so the first enable
            // happens after GarageMenu, SlotType and BarValue are set.
            var panel = new GameObject("LaterBars");
            panel.SetActive(false);
            var bars = panel.AddComponent<ShipStatsUI>();
            bars.GarageMenu = Garage;
            bars.SlotType = UpgradeSlotType.Armor;
            bars.BarValue = new GameObject("Value").AddComponent<Text>();

            // GameRun.Printed returns what the action logged. Enabling must log no exception and
            // must fill in the value 30.
            Assert.DoesNotContain("Exception", GameRun.Printed(() => panel.SetActive(true)));
            Assert.Equal("30", bars.BarValue.text);
        }

        [Fact]
        public void DraggingTheShowTurnsTheShipTheDragsWayUntilItComesToRest()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            Transform ship = Garage.CurrentItem.transform;
            float start = ship.localEulerAngles.y;

            // Drags by 100 along x and 0 along y.
            GameRun.Type("drag Canvas/MainMenu/ShipSelect/TouchPanel 100 0");
            float turned = 0;
            // For ten frames the turn from the start angle must be positive and must never shrink.
            // DeltaAngle keeps it within -180..180, so crossing 360 does not read as a drop.
            for (int i = 0; i < 10; i++, Engine.Frame())
            {
                float now = Mathf.DeltaAngle(start, ship.localEulerAngles.y);
                Assert.True(now > 0 && now >= turned, now + " after " + turned);
                turned = now;
            }
            // A second later the angle must match the last reading to two decimals, which means
            // the ship has stopped turning.
            GameRun.Type("wait 1");
            Assert.Equal(turned, Mathf.DeltaAngle(start, ship.localEulerAngles.y), 2);
        }

        [Fact]
        public void ALockedShipOpensNoUpgrades()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();

            // The Gato is locked, so clicking Armor leaves the Upgrades panel closed.
            Click("MainMenu/ShipSelect/Next", "MainMenu/ShipSelect/Stats/Armor");

            Assert.False(Find("Upgrades").activeSelf);
        }

        [Fact]
        public void ALockedFlagCosts20GoldAndAnOwnedOneIsFreeAndGoesOnTheShip()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            // With 30 gold, a 20-gold flag leaves 10.
            Account.Instance.HardCurrency = 30;

            // Slot2 holds the Japan flag. Buying it makes it the current flag and adds it after
            // Default in the space-separated unlock string, and the ship's flag renderer takes its
            // texture.
            Click("MainMenu/ShipSelect/Flags", "FlagShop/Slot2");
            Assert.Equal(10, Account.Instance.HardCurrency);
            Assert.Equal("Japan", ZPlayerPrefs.GetString("CurrentFlag", ""));
            Assert.Equal("Default Japan", ZPlayerPrefs.GetString("FlagUnlocks", ""));
            Flag flag = Garage.CurrentItem.GetComponentInChildren<Flag>();
            Assert.Same(Database.Instance.GetFlag("Japan").Texture, flag.GetComponent<Renderer>().material.mainTexture);

            // After this sequence no gold is taken, Default is the current flag again, and the
            // flag's material is back on its Default texture.
            Click("FlagShop/Slot1", "MessageBox/No", "FlagShop/Next", "FlagShop/Slot2");
            Assert.Equal(10, Account.Instance.HardCurrency);
            Assert.Equal("Default", ZPlayerPrefs.GetString("CurrentFlag", ""));
            Assert.Same(flag.Default, flag.mat.mainTexture);
        }

        [Fact]
        public void TheNewUnlockMessageShowsOnEveryThirdMenuVisitAndChecksOutTheShip()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            // 15,000 cash covers the Gato's 12,000 price.
            Account.Instance.SoftCurrency = 15000;
            // On the first menu visit, after two frames, the message stays hidden.
            Engine.Frames(2);
            Assert.False(Find("NewUnlock").activeSelf);

            // Reloading the GUI scene counts as visits 2 and 3, and only visit 3 shows the
            // message.
            for (int visit = 2; visit <= 3; visit++)
            {
                SceneManager.LoadScene("GUI");
                Engine.Frames(2);
                Assert.Equal(visit == 3, Find("NewUnlock").activeSelf);
            }

            // CheckOut puts the offered ship on show, here the one with ID USSGato.
            Click("NewUnlock/CheckOut");
            Assert.Equal("USSGato", Garage.CurrentItem.ShipID);
        }

        [Fact]
        public void TheMessageOffersThePriciestLockedShipThePlayerCanAfford()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            // With the stored count preset to 2, this visit shows the message, just as the third
            // visit did in the test above.
            Account.Instance.SoftCurrency = 45000;
            PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", 2);
            Engine.Frames(2);

            Click("NewUnlock/CheckOut");

            // With 45,000 cash the offer is Lexington, rather than the cheaper Gato offered with
            // 15,000.
            Assert.Equal("Lexington", Garage.CurrentItem.ShipID);
        }
    }
}
