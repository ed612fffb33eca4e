/*
 * Extends the toggle group so each selection index also picks a menu panel: SetSelection shows the
 * menu at the selected index, hides the rest, sends each menu its Show or Hide state, records
 * CurrentMenu, raises OnIndexChanged and refreshes the page text. The page count is the larger of
 * the button and menu counts.
 */
using UnityEngine;

namespace WelbeVel.UI
{
    public class UISwitchMenu : UIToggleGroup
    {
        [Header("UI Text")]
        public PageExpressionInfo[] PageExpressions;

        [Header("Menus")]
        public RectTransform[] Menus;
        [HideInInspector]
        public RectTransform CurrentMenu;

        [System.Serializable]
        public class IndexEvent : UnityEngine.Events.UnityEvent<int> { }

        [Space]
        public IndexEvent OnIndexChanged;

        /// <summary>
        /// Example: 4 buttons and 3 menus give 4 pages, and the fourth page shows no menu.
        /// </summary>
        protected override int MaxSelection => UIButtons.Length > Menus.Length ? UIButtons.Length : Menus.Length;

        public virtual void DisableAllMenus()
        {
            foreach (var menu in Menus)
            {
                if (menu != null)
                    menu.gameObject.SetActive(false);
            }
        }

        public override void SetSelection(int index)
        {
            base.SetSelection(index);


            if (Menus == null)
                return;

            for (int i = 0; i < Menus.Length; i++)
            {
                var menu = Menus[i];

                if (menu == null)
                    continue;

                // Uses SelectedIndex as left by base.SetSelection rather than the raw index
                // argument.
                menu.gameObject.SetActive(i == SelectedIndex);

                MenuUtilitys.InterfaceFunctionCall(menu, i == SelectedIndex ? MenuState.Show: MenuState.Hide);
            }

            // An index past the last menu, or -1 when switched off, leaves CurrentMenu on the
            // previous menu.
            if (index >= 0 && index < Menus.Length)
                CurrentMenu = Menus[index];

            if (OnIndexChanged != null)
                OnIndexChanged.Invoke(index);


            SetPageText(index, PageExpressions);
        }

        public virtual void SetPageText(int index ,PageExpressionInfo pageExpressionInfo)
        {
            // Entries without a target text are skipped.
            if (pageExpressionInfo == null || pageExpressionInfo.PageText == null)
                return;

            // Example: "{Current} / {Total}" with index 1 and 5 pages becomes "2 / 5";
            // {CurrentName} takes CurrentMenu's name, which SetSelection sets before calling this.
            string pageExpression = pageExpressionInfo.PageExpression.Replace("{Current}", (index + 1).ToString());
            pageExpression = pageExpression.Replace("{Total}", MaxSelection.ToString());
            pageExpression = pageExpression.Replace("{CurrentName}", CurrentMenu.name);

            pageExpressionInfo.PageText.text = pageExpression;
        }

        public virtual void SetPageText(int index, PageExpressionInfo[] pageExpressionInfo)
        {
            foreach (var info in pageExpressionInfo)
            {
                SetPageText(index, info);
            }
        }
    }
}
