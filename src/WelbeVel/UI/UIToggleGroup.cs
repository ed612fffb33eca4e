/*
 * Keeps one button of a set marked as selected, with optional next and previous buttons that step
 * through the set. Awake wires the click listeners and then applies the serialized index. Every
 * change goes through SetSelection, which stores selectedIndex, sets each button's state, updates
 * the next and previous buttons when looping is off, and raises OnSelected. Next, Previous and the
 * click handler all read selectedIndex.
 */
using System;
using UnityEngine;

namespace WelbeVel.UI
{
    public class UIToggleGroup : MonoBehaviour 
    {        
        [Header("Buttons")] 
        public UIButton[] UIButtons;

        [Space] 
        public UIButton NextButton;
        public UIButton PreviousButton;
        
        [Header("Settings")]
        [SerializeField]
        protected int selectedIndex;

        public bool AllowSwitchOff;

        public bool CanLoop = true;

        public ButtonState ButtonActiveState = ButtonState.SelectButton;
        
        [Space]
        public bool InvertButtonActiveState;
        
        public ButtonState NextType = ButtonState.DisableButton;
        public ButtonState PreviousType = ButtonState.DisableButton;
        
        public Action<int> OnSelected;

        [HideInInspector]
        public UIButton SelectedButton;

        /// <summary>
        /// The setter skips SetSelection when the value is unchanged, so OnSelected does not fire
        /// again for the same index.
        /// </summary>
        public virtual int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (SelectedIndex != value)
                {
                    SetSelection(value);
                }
            }
        }
        
        protected virtual int MaxSelection { get { return UIButtons != null ? UIButtons.Length : 0; }}

        protected virtual void Awake()
        {
            RegisterButtons();
            SetSelection(SelectedIndex);
        }

        /// <summary>
        /// Each call adds another set of listeners, so it runs once, from Awake.
        /// </summary>
        protected void RegisterButtons()
        {
            if (UIButtons != null)
            {
                for (var i = 0; i < UIButtons.Length; i++)
                {
                    UIButton uiButton = UIButtons[i];
                    if( uiButton == null)
                        continue;

                    uiButton.Toggle = false;
                    // A fresh copy per pass is needed because a lambda that captures i in a for
                    // loop would see its final value.
                    int tempIndex = i;
                    uiButton.onClick.AddListener(() => { ButtonOnClick(tempIndex); });
                }
            }
            
            if (NextButton != null)
            {
                NextButton.onClick.AddListener(Next);
            }
            
            if (PreviousButton != null)
            {
                PreviousButton.onClick.AddListener(Previous);
            }
        }

        protected virtual void ButtonOnClick(int index)
        {
            // With AllowSwitchOff, clicking the already selected button selects -1, which matches
            // no button.
            SelectedIndex = AllowSwitchOff && selectedIndex == index ? -1 : index;
        }

        public virtual void SetButtonStateToAll(ButtonState buttonState, bool value)
        {
            foreach (var uiButton in UIButtons)
            {
                if(uiButton != null)
                    uiButton.SetButtonState(buttonState, value);
            }
        }

        public virtual void SetSelection(int index)
        {
            selectedIndex = index;

            if (UIButtons == null) 
                   return;

            for (var i=0; i<UIButtons.Length; i++)
            {
                UIButton uiButton = UIButtons[i];
                if (uiButton == null)
                    continue;
                
                // For index 2, only button 2 gets true. When inverted, every button except 2 gets
                // true, and for -1 every button gets true.
                uiButton.SetButtonState(ButtonActiveState, InvertButtonActiveState ? i != index : i == index);
            }

            // An index such as -1 leaves SelectedButton holding the previous button.
            if (index >= 0 && index < UIButtons.Length)
            {
                SelectedButton = UIButtons[index];
            }
            
            // With 4 buttons at index 3, NextButton gets false because 3 < 3 fails, while
            // PreviousButton gets true.
            if (NextButton != null && !CanLoop)
                NextButton.SetButtonState(NextType, index < MaxSelection - 1);

            if (PreviousButton != null && !CanLoop)
                PreviousButton.SetButtonState(PreviousType, index > 0);

            if (OnSelected != null)
                OnSelected(index);
        }

        public virtual void Next()
        {
            // At the last index with CanLoop off, nothing changes. From -1, Next goes to 0.
            if (selectedIndex + 1 < MaxSelection)
            {
                SetSelection(selectedIndex+1);
            }
            else if (CanLoop)
            {
                SetSelection(0);
            }
        }

        public virtual void Previous()
        {
            if (selectedIndex - 1 >= 0)
            {
                SetSelection(selectedIndex - 1);
            }
            else if (CanLoop)
            {
                // From 0 or -1 with CanLoop on, this wraps to the last button.
                SetSelection(MaxSelection - 1);
            }
        }
    }
}
