namespace WelbeVel.GamerServices.DailyReward
{
    /// <summary>
    /// A day card: Unlocked is claimed, Current is reached and waiting, Locked is not reached yet.
    /// </summary>
    public enum RewardState
    {
        Unlocked,
        Current,
        Locked
    }
}
