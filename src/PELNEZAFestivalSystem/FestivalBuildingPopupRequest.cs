/*
 * Describes the popup that asks the player to place a festival building, and offers a static check
 * that queues it. DoRequestIfAvailable queues it only when four things hold: the festival manager
 * exists, a festival is active, some building requirement is still incomplete, and the player owns
 * none of that building.
 */
using PELNEZA.Translation;

namespace PELNEZAFestivalSystem
{
	using IXBERO.Core;
	public class FestivalBuildingPopupRequest : PopupRequest
	{
		public FestivalBuildingPopupRequest(
			FestivalCharacterType festivalCharacterType, 
			ILocalizedString message,
			FestivalBuildingRequirement festivalBuildingRequirement) : base(typeof(FestivalBuildingPopupState), true)
		{
			FestivalCharacterType = festivalCharacterType;
			Message = message;
			FestivalBuildingRequirement = festivalBuildingRequirement;
		}

		public FestivalCharacterType FestivalCharacterType { get; private set; }
		public ILocalizedString Message { get; private set; }
		public FestivalBuildingRequirement FestivalBuildingRequirement { get; private set; }

		public static bool DoRequestIfAvailable()
		{
			if (SingletonMonobehaviour<FestivalSystemManager>.IsAvailable && SingletonMonobehaviour<FestivalSystemManager>.Instance.IsFestivalActive)
			{
				FestivalSystemManager festivalManager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
				// Takes the first incomplete FestivalBuildingRequirement. When every requirement
				// is completed this is null and nothing is requested.
				FestivalBuildingRequirement requiredBuildingReq = festivalManager.GetFirstRequirement<FestivalBuildingRequirement>(x => !x.IsCompleted);
				if (requiredBuildingReq != null)
				{
					string requiredBuildingName = requiredBuildingReq.Props.BuildingName;
					// check if required building is not already available
					if (SingletonMonobehaviour<PELNEZAGameStats>.Instance.NumberOf(requiredBuildingName) == 0)
					{
						// The message joins three parts: the arrival line formatted with the
						// current festival's name key, a literal new line, and the spot-picking
						// prompt.
						SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(
							new FestivalBuildingPopupRequest(
								FestivalCharacterType.FestivalManager,
								Localization.Concat(
									Localization.Format(Localization.Key("the_x_has_arrived"), Localization.Key(festivalManager.FestivalDirector.CurrentFestival.Props.StringReference)),
									Localization.LiteralNewLineString,
									Localization.Key("pick_a_nice_spot")),
								requiredBuildingReq));

						return true;
					}
				}
			}
			// False tells the caller that no popup was queued.
			return false;
		}
	}
}
