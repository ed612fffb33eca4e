namespace WelbeVel.MiniGames.Treasury
{
	/// <summary>
	/// How a chest opens: after its WaitTime, or at once for gems.
	/// </summary>
	public enum UnlockType
	{
		Time,
		Gems
	}
}
