namespace PELNEZAEnums
{
	/// <summary>
	/// UITransparent is 0, the default material. BUTTON_GRAY and UI_BLUE tint buttons (a bought
	/// deal's and a buyable one's).
	/// </summary>
	public enum MaterialType
	{
		UITransparent,
		UIClip,
		UIClipGreyscale,
		SpriteTransparent,
		SpriteGreyScale,
		BUTTON_GRAY,
		UI_BLUE
	}
}
