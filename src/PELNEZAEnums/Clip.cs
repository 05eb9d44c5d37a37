/*
 * Clip identifiers numbered 0 to 36 in declaration order; inserting a member in the middle of the
 * list shifts every later value.
 */
namespace PELNEZAEnums
{
	public enum Clip
	{
		LevelUp,
		PlaceBuilding,
		PlaceRoad,
		ButtonClick,
		QuestComplete,
		Demolish,
		Speedup,
		UpgradeBuilding,
		CollectXP,
		LiftBuilding,
		DropBuilding,
		MoveBuilding,
		NewBuilding,
		FlipBuilding,
		SceneryDestroy,
		ChestAppear,
		ChestHitFloor,
		ChestCoins,
		ChestClose,
		ChestDisappear,
		ChestCollect,
		Woosh,
		ToWorldMap,
		ToIsland,
		PopupOpen,
		PopupClose,
		IAPCompleted,
		CollectCoinsCash,
		ToggleClick,
		ConstructionFinished,
		CoinsCashSpent,
		/// <summary>
		/// ChestHitWater is 31, apart from the other chest clips at 15 to 20, because values follow
		/// declaration order.
		/// </summary>
		ChestHitWater,
		CollectEnergy,
		CollectFood,
		CollectToken,
		CollectVolunteer,
		Applause
	}
}
