/*
 * Which kind of wheel is in use: the free one or the bought one.
 */
namespace WelbeVel.SpinTheWheel
{
	public enum WheelMode
	{
		Free,
		IAP
	}
}
