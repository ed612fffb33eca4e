namespace WelbeVel.SpinTheWheel
{
	/// <summary>
	/// The premium wheel: spins that were bought.
	/// </summary>
	public class PaidSpin : SpinWheel
	{
		public override int SpinCount
		{
			get { return SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 0); }
		}
	}
}
