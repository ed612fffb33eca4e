namespace WelbeVel.UI
{
    /// <summary>
    /// A component of a menu that wants to know when its menu is shown or hidden.
    /// </summary>
    public interface IMenu
    {
        void OnMenuState(MenuState state);
    }
}
