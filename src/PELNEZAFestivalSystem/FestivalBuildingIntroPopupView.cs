/*
 * Fills the building-intro popup with the speaker's sprite and colored name from the character
 * asset collection, the message and an optional present graphic. It also forwards Next and Skip
 * button clicks to the popup state.
 */
using PELNEZA;
using IXBERO.Core;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
	public class FestivalBuildingIntroPopupView : PopupBaseView
	{
		[SerializeField] private Image _characterIcon;
		[SerializeField] private LocalizedText _characterNameLabel;
		[SerializeField] private LocalizedText _messageLabel;
		[SerializeField] private GameObject _presentWithStars;

		public void UpdateInfo(FestivalCharacterType festivalCharacterType, PELNEZA.Translation.ILocalizedString message, FestivalBuildingIntroPopupIconType icon)
		{
			FestivalCharacter festivalCharacter = SingletonMonobehaviour<FestivalCharacterAssetCollection>.Instance.GetAsset(festivalCharacterType);
			_characterIcon.sprite = festivalCharacter.CharacterSprite;
			_characterNameLabel.LocalizedString = festivalCharacter.ColoredCharacterNameWithColonSpace;

			_messageLabel.LocalizedString = message;
			// None hides the present graphic and PresentWithStars shows it. Any other value logs
			// an error and leaves the graphic in whatever state it already had.
			switch (icon)
			{
				case FestivalBuildingIntroPopupIconType.None:
					_presentWithStars.SetActive(false);
					break;
				case FestivalBuildingIntroPopupIconType.PresentWithStars:
					_presentWithStars.SetActive(true);
					break;
				default:
					Debug.LogErrorFormat("[{0}] Missing visualisation for icon type '{1}'", "FestivalBuildingIntroPopup", icon);
					break;
			}
		}

		/// <summary>
		/// Assumes the attached state is a FestivalBuildingIntroPopupState, because the cast throws
		/// otherwise.
		/// </summary>
		public void OnNextClicked()
		{
			((FestivalBuildingIntroPopupState)State).NextClicked();
		}

		public void OnSkipClicked()
		{
			((FestivalBuildingIntroPopupState)State).SkipClicked();
		}
	}
}
