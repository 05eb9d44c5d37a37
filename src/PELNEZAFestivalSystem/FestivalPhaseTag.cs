namespace PELNEZAFestivalSystem
{
	/// <summary>
	/// End-phase tags are 3 plus the star count: EndPhase2Stars is 5.
	/// </summary>
	public enum FestivalPhaseTag
	{
		None,
		PrePhase,
		DeliveryPhase,
		EndPhase0Stars,
		EndPhase1Stars,
		EndPhase2Stars,
		EndPhase3Stars
	}
}
