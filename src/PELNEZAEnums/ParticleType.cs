namespace PELNEZAEnums
{
	/// <summary>
	/// Particle effects by id; GoldFountain is 0.
	/// </summary>
	public enum ParticleType
	{
		GoldFountain,
		CashFountain,
		SceneryDestroy
	}
}
