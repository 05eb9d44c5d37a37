/*
 * How a file picker lays out its items: list or thumbnails.
 */
namespace CI.WSANative.Pickers
{
	public enum WSAPickerViewMode
	{
		List,
		Thumbnail
	}
}
