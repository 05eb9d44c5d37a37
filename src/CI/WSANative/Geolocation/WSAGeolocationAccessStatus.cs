/*
 * Location-permission outcome; Unspecified (0) is neither Allowed nor Denied.
 */
namespace CI.WSANative.Geolocation
{
	public enum WSAGeolocationAccessStatus
	{
		Unspecified,
		Allowed,
		Denied
	}
}
