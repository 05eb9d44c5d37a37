/*
 * Unknown is -1, then Shown 1 through Dismissed 4; 0 is unnamed.
 */
namespace GooglePlayGames.BasicApi
{
	public enum VideoCaptureOverlayState
	{
		Unknown = -1,
		Shown = 1,
		Started,
		Stopped,
		Dismissed
	}
}
