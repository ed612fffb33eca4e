/*
 * Checks that the account carries currency, control choices, ship index, commanders and special
 * stock from one run to the next through a prefs file. It also checks that the account starts from
 * its defaults when that file is new, and that a purchase it can't pay for becomes a prompt whose
 * Yes leads to the shop. Each test takes its own path from GameRun.NewPrefsPath, so nothing saved
 * by another test is read back. A persistence test sets values, saves, quits, then starts a new
 * run on the same path and reads them from Account.Instance.
 */
using StandIn;
using UnityEngine;
using WelbeVel.UI;
using Xunit;

namespace Tests
{
    public class AccountTests
    {
        [Fact]
        public void AccountKeepsItsStateFromOneRunToTheNext()
        {
            string prefs = GameRun.NewPrefsPath();
            GameRun.Start(prefs);
            Account.Instance.HardCurrency = 120;
            Account.Instance.SoftCurrency = 3000;
            Account.Instance.RotateControls = ControlType.Tilt;
            Account.Instance.MovementControls = ThrottleType.Joystick;
            Account.Instance.CurrentShipIndex = 2;
            Account.Instance.Save();
            GameRun.Quit();

            // What the account loads as the next run comes up, before the menus choose anything.
            GameRun.StartFirstScene(prefs);

            Assert.Equal(120, Account.Instance.HardCurrency);
            Assert.Equal(3000, Account.Instance.SoftCurrency);
            Assert.Equal(ControlType.Tilt, Account.Instance.RotateControls);
            Assert.Equal(ThrottleType.Joystick, Account.Instance.MovementControls);
            Assert.Equal(2, Account.Instance.CurrentShipIndex);
        }

        [Fact]
        public void ShipIndexSavedOnItsOwnIsTheNextRunsShip()
        {
            string prefs = GameRun.NewPrefsPath();
            GameRun.Start(prefs);
            Account.Instance.CurrentShipIndex = 2;
            // SaveShipIndex is called here, not Save, so the index must reach the next run through
            // SaveShipIndex alone.
            Account.Instance.SaveShipIndex();
            GameRun.Quit();

            GameRun.StartFirstScene(prefs);

            Assert.Equal(2, Account.Instance.CurrentShipIndex);
        }

        [Fact]
        public void WithoutPrefsFileAccountStartsFromItsDefaults()
        {
            GameRun.Start(GameRun.NewPrefsPath());

            Assert.Equal(0, Account.Instance.HardCurrency);
            Assert.Equal(0, Account.Instance.SoftCurrency);
            Assert.Equal(1f, Account.Instance.RotateSensitivity);
            Assert.Equal(ControlType.Touch, Account.Instance.RotateControls);
            Assert.Equal(ThrottleType.Paddels, Account.Instance.MovementControls);
            Assert.Equal(0, Account.Instance.CurrentShipIndex);
            // Assert.All also passes on an empty collection, so this checks only the special types
            // the dictionary holds.
            Assert.All(Account.Instance.SpecialPowerAmounts.Values, x => Assert.Equal(0, x));
        }

        [Fact]
        public void SaveWritesWhatLoadReads()
        {
            // Unlike the other tests, this one adds Account components to bare objects itself
            // rather than using Account.Instance from a started run.
            GameRun.Reset(GameRun.NewPrefsPath());
            var account = new GameObject("Account").AddComponent<Account>();
            account.UnlockCommandor(3);
            account.SpecialPowerAmounts[SpecialType.Torpedo] = 4;
            account.CurrentShipIndex = 1;
            account.Save();

            // Engine.Reset drops the first object; the second Account can show the saved values
            // only by reading them back from the prefs, which must outlive the reset.
            Engine.Reset();
            account = new GameObject("Account").AddComponent<Account>();

            Assert.True(account.ContainsCommandor(3));
            Assert.Equal(4, account.SpecialPowerAmounts[SpecialType.Torpedo]);
            Assert.Equal(1, account.CurrentShipIndex);
        }

        [Fact]
        public void PurchaseWithoutEnoughGoldAsksAndYesOpensTheShop()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            Account.Instance.HardCurrency = 30;

            // 30 is less than 50, so the purchase is refused, and nothing is taken: the later
            // purchase of 20 leaves 30 − 20 = 10.
            Assert.False(Account.Instance.PurchaseItem(50, CurrencyType.HardCurrency));
            Assert.Contains("Insufficient Funds", GameRun.Type("screen"));
            GameRun.Type("click Yes");

            // A GameObject converts to false when Find returns nothing, so after Yes the message
            // box and the main menu are gone, and the shop opens on tab 0.
            Assert.False(GameObject.Find("Canvas/MessageBox"));
            Assert.False(GameObject.Find("Canvas/MainMenu"));
            Assert.Equal(0, GameObject.Find("Canvas/Shop").GetComponent<UISwitchMenu>().SelectedIndex);
            GameRun.Type("click Shop/Back");
            Assert.True(GameObject.Find("Canvas/MainMenu"));
            Assert.True(Account.Instance.PurchaseItem(20, CurrencyType.HardCurrency));
            Assert.Equal(10, Account.Instance.HardCurrency);
        }
    }
}
