namespace WelbeVel
{
    /// <summary>
    /// State of a reward slot (daily rewards, gem mine). None is a slot not shown yet.
    /// </summary>
    public enum RewardState
    {
        None,
        Locked,
        UnLocked,
        Collected
    }
}
