/*
 * Shows a paged tutorial once per GameObject name, remembered in SecurePlayerPrefs under the
 * object's name plus "_TutorialUI". OnEnable opens the pages only while that flag is unset; Next
 * closes the tutorial after the last page, and any cancel button closes it at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelbeVel.Analytics;

namespace WelbeVel.UI
{
    public class TutorialUI : UISwitchMenu
    {
        [Header("Tutorial")]
        public UIButton[] CancelButtons;

        protected bool _unlocked;

        public bool Active { get; protected set; }

        protected override void Awake() 
        {
            RegisterButtons();

            _unlocked = SecurePlayerPrefs.GetInt(gameObject.name + "_TutorialUI", 0) == 1;
            
            if (!_unlocked)
            {
                SetButtonStateToAll(ButtonState.HideButton, false);
                DisableAllMenus();
            }
        }

        protected virtual void OnEnable() 
        {
            foreach (var cancel in CancelButtons)
            {
                if (cancel != null)
                {
                    cancel.onClick.AddListener(OnClick);
                }
            }
            
            // The first enable opens the tutorial and stores the flag, so each later enable, even
            // in a new session, hides it.
            ShowTutorial(!_unlocked);
        }

        /// <summary>
        /// Mirrors OnEnable so re-enabling does not attach OnClick to a button twice.
        /// </summary>
        protected virtual void OnDisable()
        {
            foreach (var cancel in CancelButtons)
            {
                if (cancel != null)
                {
                    cancel.onClick.RemoveListener(OnClick);
                }
            }
        }

        public void ShowTutorial(bool enable)
        {
           

            // The flag and the finish screen are recorded when the tutorial opens, not when it
            // closes.
            if (!_unlocked && enable)
            {
                SecurePlayerPrefs.SetInt(gameObject.name + "_TutorialUI", 1);
                _unlocked = true;
                AnalyticsManager.CreateScreen(gameObject.name + " Tutorial finish");
            }

            if (enable)
            {
                SetButtonStateToAll(ButtonState.HideButton, true);
                SetSelection(0);
            }
            else
            {
                SetButtonStateToAll(ButtonState.HideButton, false);
                DisableAllMenus();
            }

            Active = enable;
        }

        protected virtual void OnClick()
        {
            ShowTutorial(false);
        }

        public override void Next()
        {
            // Example: with 3 pages at index 2, 3 < 3 fails, so Next closes the tutorial instead
            // of wrapping.
            if (selectedIndex + 1 < MaxSelection)
            {
                SetSelection(selectedIndex + 1);
            }
            else
            {
                ShowTutorial(false);
            }
        }

        public override void Previous()
        {
            // At index 0 this does nothing.
            if (selectedIndex -1 >= 0)
            {
                SetSelection(selectedIndex - 1);
            }
        }
    }
}
