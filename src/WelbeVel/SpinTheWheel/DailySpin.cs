namespace WelbeVel.SpinTheWheel
{
	/// <summary>
	/// The free wheel: two spins until the saved count says otherwise.
	/// </summary>
	public class DailySpin : SpinWheel
	{
		public override int SpinCount
		{
			get { return SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2); }
		}
	}
}
