/*
 * Storage root for file operations: Local or a media library.
 */
namespace CI.WSANative.FileStorage
{
	public enum WSAStorageLibrary
	{
		Local,
		Music,
		Pictures,
		Videos
	}
}
