namespace PELNEZAEnums
{
	/// <summary>
	/// Playback pattern for an animation; Loop is the default 0.
	/// </summary>
	public enum AnimationMode
	{
		Loop,
		PingPong,
		Random,
		RandomNextPrev,
		Single
	}
}
