/*
 * Festival currencies, festival popup tabs and festival UI sprite ids, each numbered from 0 in
 * declaration order.
 */
namespace PELNEZAFestivalSystem
{
	public enum FestivalCurrencyType
	{
		Crate,
		Citizen,
		Battery,
		Token
	}

	public enum FestivalPopupTab
	{
		Delivery,
		Wallet,
		Exchange,
		Buildings,
		WatchVideo
	}

	public enum FestivalUISpriteType
	{
		FoodIcon,
		EnergyIcon,
		FestivalBuildingPreview,
		ProgressBarStarOpen,
		ProgressBarStarReady,
		ProgressBarStarDone,
		CitizenIcon
	}
}
