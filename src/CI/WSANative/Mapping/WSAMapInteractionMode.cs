/*
 * How far a map accepts user interaction; Disabled is 0.
 */
namespace CI.WSANative.Mapping
{
	public enum WSAMapInteractionMode
	{
		Disabled,
		GestureOnly,
		GestureAndControl
	}
}
