namespace WelbeVel.TimeTools
{
    /// <summary>
    /// What a check of the hour found; handed to the listeners of TimeEvents.OnCheckResult.
    /// </summary>
    public class HourCheckResult
    {
    }
}
