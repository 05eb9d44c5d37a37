namespace PELNEZAEnums
{
	/// <summary>
	/// Achievement categories numbered 0 to 12 in declaration order; Upgrades_Level10 is 11.
	/// </summary>
	public enum AchievementType
	{
		CitizenSmiles,
		CitizenGifts,
		Buildings,
		Population,
		Employees,
		Upgrades,
		MinutesPlayed,
		WatchVideoAds,
		Expansions,
		Speedups,
		Remove_Rocks,
		Upgrades_Level10,
		InviteFriends
	}
}
