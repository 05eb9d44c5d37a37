/*
 * Which device produced pointer input: touch, pen or mouse.
 */
namespace CI.WSANative.Input
{
	public enum WSAInputType
	{
		Touch,
		Pen,
		Mouse
	}
}
