using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Marks a string field that holds a menu's name, the name of its object in the menu scene.
    /// </summary>
    public class MenuNameAttribute : PropertyAttribute
    {
    }
}
