/*
 * Passed to IMenu.OnMenuState when MenuManager.SetMenu shows or hides a menu.
 */
namespace WelbeVel.UI
{
    public enum MenuState
    {
        Show,
        Hide
    }
}
