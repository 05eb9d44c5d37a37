/*
 * Fills the building popup with the speaker's sprite and colored name, the message, the required
 * building's localized name as the title and a shared preview sprite. It routes the build button
 * to the popup state.
 */
using PELNEZA;
using IXBERO.Core;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
	public class FestivalBuildingPopupView : PopupBaseView
	{
		[SerializeField] private LocalizedText _titleLabel;
		[SerializeField] private Image _buildingPreviewImage;
		[SerializeField] private Image _characterIcon;
		[SerializeField] private LocalizedText _characterNameLabel;
		[SerializeField] private LocalizedText _messageLabel;

		public void UpdateInfo(
			FestivalCharacterType festivalCharacterType, 
			PELNEZA.Translation.ILocalizedString message, 
			PELNEZABuilding requiredBuilding, 
			FestivalBuildingRequirementProperties festivalBuildingReqProps)
		{
			FestivalCharacter festivalCharacter = SingletonMonobehaviour<FestivalCharacterAssetCollection>.Instance.GetAsset(festivalCharacterType);
			_characterIcon.sprite = festivalCharacter.CharacterSprite;
			_characterNameLabel.LocalizedString = festivalCharacter.ColoredCharacterNameWithColonSpace;

			_messageLabel.LocalizedString = message;
			// A building that was not found on the island yields an empty title in place of a null
			// dereference.
			if (requiredBuilding != null)
			{
				_titleLabel.LocalizedString = requiredBuilding.LocalName;
			}
			else
			{
				_titleLabel.LocalizedString = PELNEZA.Translation.Localization.EmptyLocalizedString;
			}

			_buildingPreviewImage.sprite = SingletonMonobehaviour<FestivalUIAssetCollection>.Instance.GetAsset(FestivalUISpriteType.FestivalBuildingPreview);
		}

		public void OnBuildClicked()
		{
			// Clicks that arrive once the state reports Closed are ignored, so no build
			// confirmation is requested from a closed popup.
			if (!PopupState.Closed)
			{
				((FestivalBuildingPopupState) State).BuildRequiredBuilding();
			}
		}
	}
}
