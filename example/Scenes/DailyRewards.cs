/*
 * Builds the daily reward scenery from plain UI parts. BuildManagers adds the protected clock to
 * the first scene. Build registers the slot and icon prefabs before FeedBack, Calendar and
 * DayCards load them by path, so that order must hold. FeedBack wires the flying-icon manager's
 * private fields through Set, Calendar hooks its open button under the canvas's "MainMenu" child,
 * and DayCards gives the shower and the message each their own mediator with the same seven
 * rewards.
 */
using System.Globalization;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.DailyReward;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.GamerServices.DailyReward.View;
using WelbeVel.Pool.Impl;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// The protected clock (first scene). In the menu scene: the gold and cash counters ("Wallet")
    /// that the currency icons fly to, the reward calendar ("DailyRewards", opened by itself when a
    /// slot waits) and the older day cards ("DailyLogin", opened by its shower and its message).
    /// </summary>
    public static class DailyRewards
    {
        public static void BuildManagers()
        {
            // The Wallet clock below reads ProtectedTime.GetUTCTime each frame.
            new GameObject("ProtectedTime").AddComponent<ProtectedTime>();
        }

        public static void Build(Transform canvas)
        {
            // The registered slot is built with no parent; the calendar clones it for each day.
            Engine.RegisterPrefab("DailyRewards/Slot", () => Slot("Slot", null).gameObject);
            Engine.RegisterPrefab("FeedBack/Icon", () =>
            {
                var icon = new GameObject("Icon", typeof(RectTransform), typeof(Image));
                icon.AddComponent<FeedBackObject>();
                return icon;
            });
            FeedBack(canvas);
            Calendar(canvas);
            DayCards(canvas);
        }

        /// <summary>
        /// The account's gold and cash and the protected clock, shown each frame.
        /// </summary>
        class Wallet : MonoBehaviour
        {
            public Text Gold, Cash, Clock;

            /// <summary>
            /// Rewritten every frame from the account, with the clock in invariant "yyyy-MM-dd
            /// HH:mm:ss".
            /// </summary>
            void Update()
            {
                Gold.text = "Gold " + Account.Instance.HardCurrency;
                Cash.text = "Cash " + Account.Instance.SoftCurrency;
                Clock.text = "Clock " + ProtectedTime.GetUTCTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        static void FeedBack(Transform canvas)
        {
            var wallet = Ui.Panel("Wallet", canvas).AddComponent<Wallet>();
            wallet.Gold = Ui.Text("Gold", wallet.transform, "");
            wallet.Cash = Ui.Text("Cash", wallet.transform, "");
            wallet.Clock = Ui.Text("Clock", wallet.transform, "");
            // Gold and cash sit 40 apart; these two transforms become the spots the gold and cash
            // icons fly to.
            wallet.Gold.transform.localPosition = new Vector3(-20, 40, 0);
            wallet.Cash.transform.localPosition = new Vector3(20, 40, 0);

            var go = Ui.Panel("FeedBack", canvas);
            go.AddComponent<ComponentPool>();
            var manager = go.AddComponent<FeedBackManager>();
            // The manager's fields are private, so each one is written by name through Set.
            Set(manager, "parent", go.transform);
            Set(manager, "feedbackObject", Resources.Load<GameObject>("FeedBack/Icon"));
            Set(manager, "goldSprite", Resources.Load<Sprite>("FeedBack/GoldIcon"));
            Set(manager, "cashSprite", Resources.Load<Sprite>("FeedBack/CashIcon"));
            Set(manager, "goldPosition", wallet.Gold.transform);
            Set(manager, "cashPosition", wallet.Cash.transform);
        }

        static void Calendar(Transform canvas)
        {
            // The panel name, DailyRewardMenuName and the Open and Close calls all use
            // "DailyRewards"; they have to match.
            var menu = Ui.Panel("DailyRewards", canvas, false).transform;
            Ui.Text("Title", menu, "Daily Rewards");
            var ui = menu.gameObject.AddComponent<DailyRewardsUI>();
            ui.DailyRewardsData = Resources.Load<DailyRewardsData>("WelbeVel/DailyReward/DailyRewardsData");
            ui.CollectButtonPrefab = Resources.Load<DailyRewardCollectButton>("DailyRewards/Slot");
            ui.SpawnParent = Ui.Panel("Days", menu).transform;
            // The final slot is built directly under the menu rather than cloned from the prefab.
            ui.FinalCollectButton = Slot("Final", menu);
            ui.DaysCountDown = Ui.Text("DaysToGo", menu, "");
            ui.DaysCountDownObject = ui.DaysCountDown.gameObject;
            ui.DailyRewardMenuName = "DailyRewards";
            ui.CloseWindowAfterClaim = true;
            Ui.Button<UIButton>("Back", menu, "Back", () => { MenuManager.Instance.CloseMenu("DailyRewards"); });
            // canvas.Find("MainMenu") has to find an existing child, or the button has no parent
            // to go under.
            Ui.Button<UIButton>("Rewards", canvas.Find("MainMenu"), "Daily Rewards", () => { MenuManager.Instance.OpenMenu("DailyRewards"); });
            new GameObject("DailyRewardInitialize").AddComponent<DailyRewardInitialize>().DailyRewardsUI = ui;
        }

        /// <summary>
        /// A calendar slot: day, icon, name and amount; "Locked", "Open" (its Collect button) or
        /// "Collected" shows by its state.
        /// </summary>
        static DailyRewardCollectButton Slot(string name, Transform parent)
        {
            // The three state objects are "Locked" (close), "Open" with its Collect button (open)
            // and "Collected" (done). The claim button is the single Collect button.
            var slot = Ui.Panel(name, parent).AddComponent<DailyRewardCollectButton>();
            var t = slot.transform;
            slot.Animator = slot.gameObject.AddComponent<Animator>();
            slot.DayText = Ui.Text("Day", t, "");
            slot.Icons = new[] { Ui.Image("Icon", t) };
            slot.ItemNameText = Ui.Text("Name", t, "");
            slot.ItemAmountText = Ui.Text("Amount", t, "");
            slot.close = Ui.Text("Locked", t, "Locked").gameObject;
            slot.open = Ui.Panel("Open", t);
            slot.done = Ui.Text("Collected", t, "Collected").gameObject;
            slot.Buttons = new[] { Ui.Button<UIButton>("Collect", slot.open.transform, "Collect") };
            slot.ClaimButton = slot.Buttons[0].gameObject;
            slot.Glow = Ui.Image("Glow", t);
            return slot;
        }

        /// <summary>
        /// Seven day cards, the last a ship. The shower wakes the cards' mediator and opens them on
        /// a new day; the message (a view of its own mediator) opens them while the day's card waits.
        /// </summary>
        static void DayCards(Transform canvas)
        {
            var menu = Ui.Panel("DailyLogin", canvas, false).transform;
            Ui.Text("Title", menu, "Daily Login");
            var view = menu.gameObject.AddComponent<DailyRewardUI>();
            // The card count comes from the mediator's rewards, which is seven.
            var mediator = Mediator(menu.gameObject);
            view.dailyCards = new DailyCard[mediator.Rewards.Length];
            for (int i = 0; i < view.dailyCards.Length; i++)
                view.dailyCards[i] = Card("Day" + (i + 1), menu);
            Ui.Button<UIButton>("Back", menu, "Back", () => { MenuManager.Instance.CloseMenu("DailyLogin"); });

            // The shower is given the menu's mediator.
            var shower = new GameObject("DailyRewardShower").AddComponent<DailyRewardShower>();
            shower.DWM = mediator;
            shower.RewardMenu = "DailyLogin";
            var message = new GameObject("DailyRewardMessage").AddComponent<DailyRewardMessage>();
            message.RewardMenu = "DailyLogin";
            message.DelayedCall = 0.5f;
            // The message gets a second, separate mediator on its own object.
            Mediator(message.gameObject);
        }

        static DailyRewardMediator Mediator(GameObject go)
        {
            var mediator = go.AddComponent<DailyRewardMediator>();
            // Both reset flags are on. Each call makes a fresh array: six currency days
            // alternating cash and gold, doubling from 500 cash and 5 gold, then the Lexington
            // ship.
            mediator.ResetAfterAbscence = true;
            mediator.ResetAfterMaxDays = true;
            mediator.Rewards = new[]
            {
                Reward("Cash", 500, RewardType.Money), Reward("Gold", 5, RewardType.Gold), Reward("Cash", 1000, RewardType.Money),
                Reward("Gold", 10, RewardType.Gold), Reward("Cash", 2000, RewardType.Money), Reward("Gold", 20, RewardType.Gold),
                new RewardModel { Name = "Lexington", Amount = 1, ShipName = "Lexington", RewardType = RewardType.Ship1 },
            };
            return mediator;
        }

        static RewardModel Reward(string name, int amount, RewardType type)
        {
            return new RewardModel { Name = name, Amount = amount, RewardType = type };
        }

        /// <summary>
        /// A day card: "Claimed", "Current" (with its Claim button) or "Locked", under its label.
        /// </summary>
        static DailyCard Card(string name, Transform menu)
        {
            var card = Ui.Panel(name, menu).AddComponent<DailyCard>();
            var t = card.transform;
            card.CloseMenu = "DailyLogin";
            card.OnClick = new UnityEvent();
            // The card fills this single label from the pattern with its placeholders.
            card.CardExpression = new[] { new PageExpressionInfo { PageExpression = "{Localise} {CardNumber}: {Ammount} {Titel}", PageText = Ui.Text("Label", t, "") } };
            card.UnlockedCard = Ui.Text("Claimed", t, "Claimed").gameObject;
            card.CurrentCard = Ui.Panel("Current", t);
            card.CurrentButton = Ui.Button<UIButton>("Claim", card.CurrentCard.transform, "Claim");
            card.LockedCard = Ui.Text("Locked", t, "Locked").gameObject;
            return card;
        }

        static void Set(object target, string field, object value)
        {
            // GetField with Instance and NonPublic finds only non-public instance fields declared
            // on the target's own type. A misspelt name, or a field declared in a base class,
            // gives null, and SetValue then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
