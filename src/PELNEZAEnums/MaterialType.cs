namespace PELNEZAEnums
{
	/// <summary>
	/// UITransparent is 0, the default material.
	/// </summary>
	public enum MaterialType
	{
		UITransparent,
		UIClip,
		UIClipGreyscale,
		SpriteTransparent,
		SpriteGreyScale
	}
}
