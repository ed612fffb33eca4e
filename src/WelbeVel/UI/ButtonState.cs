/*
 * Which state SetButtonState changes: selection, interactability or visibility.
 */
namespace WelbeVel.UI
{
    public enum ButtonState
    {
        SelectButton,
        DisableButton,
        HideButton
    }
}
