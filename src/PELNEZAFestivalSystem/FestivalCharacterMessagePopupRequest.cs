/*
 * Carries a speaking character, a message and an optional closed callback.
 * FestivalCharacterMessagePopupState reads all three when the popup opens and invokes the callback
 * when it closes.
 */
using PELNEZA.Translation;
using System;

namespace PELNEZAFestivalSystem
{
	public class FestivalCharacterMessagePopupRequest : PopupRequest
	{
		public FestivalCharacterMessagePopupRequest(FestivalCharacterType festivalCharacter, ILocalizedString message, Action closedCallback)
			: base(typeof(FestivalCharacterMessagePopupState), false)
		{
			FestivalCharacter = festivalCharacter;
			Message = message;
			ClosedCallback = closedCallback;
		}

		public FestivalCharacterType FestivalCharacter { get; private set; }
		public ILocalizedString Message { get; private set; }
		public Action ClosedCallback { get; private set; }
	}
}
