/*
 * Where an ad sits vertically; Top is the default 0.
 */
namespace CI.WSANative.Advertising
{
	public enum WSAAdVerticalPlacement
	{
		Top,
		Bottom,
		Centre
	}
}
