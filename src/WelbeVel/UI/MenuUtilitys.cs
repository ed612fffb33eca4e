using UnityEngine;

namespace WelbeVel.UI
{
    public static class MenuUtilitys
    {
        /// <summary>
        /// Tells every IMenu component on the menu object that it is shown or hidden.
        /// </summary>
        public static void InterfaceFunctionCall(RectTransform menu, MenuState state)
        {
            foreach (IMenu item in menu.GetComponents<IMenu>())
            {
                item.OnMenuState(state);
            }
        }
    }
}
