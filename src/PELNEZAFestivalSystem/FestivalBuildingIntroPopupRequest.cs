/*
 * Carries the data for the building-intro popup: the speaking character, the message, the icon
 * choice and three click callbacks. FestivalBuildingIntroPopupState copies these out when it
 * opens.
 */
using PELNEZA.Translation;
using System;

namespace PELNEZAFestivalSystem
{
	public class FestivalBuildingIntroPopupRequest : PopupRequest
	{
		/// <summary>
		/// Any callback may be null, because the state checks each one before invoking it.
		/// </summary>
		public FestivalBuildingIntroPopupRequest(FestivalCharacterType festivalCharacter, ILocalizedString message, 
			FestivalBuildingIntroPopupIconType icon, Action nextClicked, Action skipClicked, Action closeClicked)
			: base(typeof(FestivalBuildingIntroPopupState), true)
		{
			FestivalCharacter = festivalCharacter;
			Message = message;
			Icon = icon;
			NextClicked = nextClicked;
			SkipClicked = skipClicked;
			CloseClicked = closeClicked;
		}

		public FestivalCharacterType FestivalCharacter { get; private set; }
		public ILocalizedString Message { get; private set; }
		public FestivalBuildingIntroPopupIconType Icon { get; private set; }
		public Action NextClicked { get; private set; }
		public Action SkipClicked { get; private set; }
		public Action CloseClicked { get; private set; }
	}
}
