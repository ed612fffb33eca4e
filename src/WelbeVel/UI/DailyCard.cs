/*
 * Shows one day of the daily reward as a card. SetButtonState shows the matching locked, current
 * or unlocked object, and SetPageText fills text templates with the card values. A click closes a
 * menu once every day so far is claimed. Model is an interface field that Unity does not
 * serialise, so code must assign it before a click.
 */
using WelbeVel.GamerServices.DailyReward;
using WelbeVel.GamerServices.DailyReward.Model;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using UnityEngine.Serialization;
using DG.Tweening;

namespace WelbeVel.UI {
    using RewardState = WelbeVel.GamerServices.DailyReward.RewardState;
    public class DailyCard : MonoBehaviour {
        public string Titel;
        public int CardNumber;
        public int Ammount;
        public float DelayedCloseMenu = 2;

        public IDailyRewardModel Model;
        [MenuName]
        public string CloseMenu;
        [Space]
        public GameObject UnlockedCard;
        public GameObject CurrentCard;
        public GameObject LockedCard;
        public UIButton CurrentButton;
        public PageExpressionInfo[] CardExpression;
        [Space]
        public UnityEvent OnClick;

        protected List<Image> claimEffectImages = new List<Image>();

        protected void Awake() {

        }

        protected virtual void OnEnable() {
            // Adding here and removing in OnDisable keeps a single listener however often the card
            // is re-enabled.
            CurrentButton.onClick.AddListener(ButtonClick);
        }

        protected virtual void OnDisable() {
            CurrentButton.onClick.RemoveListener(ButtonClick);
        }

        protected virtual void ButtonClick() {
            OnClick?.Invoke();

            bool endReached = true;
            // Every day below CurrentDay must be claimed: with CurrentDay 3 and claims true, true,
            // false the menu stays open. With CurrentDay 0 the loop is skipped and the menu
            // closes.
            for (int i = 0; i < Model.CurrentDay; i++) {
                if (!Model.RewardClaimed(Mathf.Max(i, 0)))
                    endReached = false;
            }

            if (endReached) {
                // The last argument makes the delay ignore time scale, so the menu still closes
                // while time scale is zero.
                DOVirtual.DelayedCall(DelayedCloseMenu, () => {
                    MenuManager.Instance.CloseMenu(CloseMenu);
                }, true);
            }
        }

        public virtual void SetPageText(PageExpressionInfo pageExpressionInfo) {
            if (pageExpressionInfo == null || pageExpressionInfo.PageText == null) return;
            string expression = pageExpressionInfo.PageExpression.Replace("{Titel}", Titel);
            expression = expression.Replace("{CardNumber}", CardNumber.ToString());
            expression = expression.Replace("{Ammount}", Ammount.ToString());
            // {Localise} is filled with the translated day button text from I2 Localization.
            expression = expression.Replace("{Localise}", I2.Loc.ScriptLocalization.Get("Daily Rewards/Day Button"));
            pageExpressionInfo.PageText.text = expression;
        }

        public virtual void SetPageText() {
            foreach (var item in CardExpression) SetPageText(item);
        }

        public virtual void SetButtonState(RewardState state) {
            if (UnlockedCard != null)
                UnlockedCard.SetActive(RewardState.Unlocked == state);
            if (CurrentCard != null)
                CurrentCard.SetActive(RewardState.Current == state);
            if (LockedCard != null)
                LockedCard.SetActive(RewardState.Locked == state);
        }
    }
}
