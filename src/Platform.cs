/// <summary>
/// Mobile platforms, counted from zero: Android, iPhone and Windows Phone.
/// </summary>
public enum Platform
{
    Android,
    Iphone,
    WindowsPhone
}
