/*
 * Which side a popup menu is placed on; Above is 0.
 */
namespace CI.WSANative.Dialogs
{
	public enum WSAPopupMenuPlacement
	{
		Above,
		Below,
		Left,
		Right
	}
}
