namespace PELNEZAEnums
{
	/// <summary>
	/// UI sprite ids numbered 0 to 25 in declaration order; CashSmall is 12 and NewsletterIcon is
	/// 25, so reordering changes every later value.
	/// </summary>
	public enum UISpriteType
	{
		GameIcon,
		FiveStarIcon,
		Info,
		ResidentialShop,
		Speedups,
		RoadButton,
		ALDEFENMenuButton,
		ThumbsUp,
		Crane,
		Upgrade,
		TimeWarp,
		IncentivizedVideo,
		CashSmall,
		GoldSmallest,
		NormalShopItemBackground,
		GreyShopItemBackground,
		CashBig,
		GoldBig,
		CashRedBig,
		XP,
		VideoRewardIcon,
		CitizensIcon,
		JobsIcon,
		HappinessIcon,
		FestivalIcon,
		NewsletterIcon
	}
}
