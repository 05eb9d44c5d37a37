namespace PELNEZAEnums
{
	/// <summary>
	/// Starter deal kinds: a cash pack (0) or a gold pack (1).
	/// </summary>
	public enum StarterDealType
	{
		CashPackDeal,
		GoldPackDeal
	}
}
