/*
 * Selected and Interactable both write through SetButtonState, so setting a property and calling
 * SetButtonState with the matching state have the same effect. Awake hooks OnClicked onto the
 * button's own onClick, and that is what makes Toggle work. A subclass that overrides Awake or
 * OnClicked must call the base method, or clicks stop flipping Selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    /// <summary>
    /// Button with a label and a selected look. With Toggle on, a click flips Selected.
    /// </summary>
    public class UIButton : Button
    {
        public Text Text;
        public bool Toggle;
        [Tooltip("Shown while the button is selected.")]
        public GameObject SelectedObject;

        protected bool _selected;

        /// <summary>
        /// Reads the stored flag rather than SelectedObject, so it stays correct when no
        /// SelectedObject is assigned.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set { SetButtonState(ButtonState.SelectButton, value); }
        }

        /// <summary>
        /// Wraps Selectable.interactable; true makes the button clickable again.
        /// </summary>
        public bool Interactable
        {
            get { return interactable; }
            set { SetButtonState(ButtonState.DisableButton, value); }
        }

        protected virtual void Awake()
        {
            onClick.AddListener(OnClicked);
        }

        protected virtual void OnClicked()
        {
            if (Toggle)
                Selected = !Selected;
        }

        /// <summary>
        /// True sets the state's active side: selected, interactable or shown.
        /// </summary>
        public virtual void SetButtonState(ButtonState buttonState, bool value)
        {
            switch (buttonState)
            {
                case ButtonState.SelectButton:
                    // The flag is set even when SelectedObject is null, so Selected still works on
                    // a button without a selected look.
                    _selected = value;
                    if (SelectedObject != null)
                        SelectedObject.SetActive(value);
                    break;
                case ButtonState.DisableButton:
                    interactable = value;
                    break;
                case ButtonState.HideButton:
                    // Turns off the whole GameObject the button sits on, not just its graphic.
                    gameObject.SetActive(value);
                    break;
            }
        }
    }
}
