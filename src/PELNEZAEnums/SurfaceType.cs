namespace PELNEZAEnums
{
	/// <summary>
	/// Terrain kinds numbered 1 to 12; the default 0 is unnamed.
	/// </summary>
	public enum SurfaceType
	{
		Grass = 1,
		Beach,
		Water,
		Desert,
		Jungle,
		Rock,
		Soil,
		Canyon,
		Snow,
		AnyTypeOfLand,
		AnyTypeOfLandOrBeach,
		NoBuildLand
	}
}
