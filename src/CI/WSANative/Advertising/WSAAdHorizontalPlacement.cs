/*
 * Where an ad sits horizontally; Left is the default 0.
 */
namespace CI.WSANative.Advertising
{
	public enum WSAAdHorizontalPlacement
	{
		Left,
		Right,
		Centre
	}
}
