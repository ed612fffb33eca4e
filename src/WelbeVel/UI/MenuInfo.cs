using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// A menu found by OpenMenu; MenuRect is null when no loaded scene holds a menu of that name.
    /// </summary>
    public class MenuInfo
    {
        public string Name;
        public RectTransform MenuRect;
        // Shown over the menus opened before it, which it otherwise hides while open.
        public bool Additive;
    }
}
