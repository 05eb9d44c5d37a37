/*
 * Shows a festival character's sprite, colored name and message. For as long as the view is open
 * it is registered with the session restarter as a critical process.
 */
using PELNEZA;
using PELNEZA.Translation;
using IXBERO.Core;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
	public class FestivalCharacterMessagePopupView : PopupBaseView
	{
		[SerializeField] private Image _characterIcon;
		[SerializeField] private LocalizedText _characterNameLabel;
		[SerializeField] private LocalizedText _messageLabel;

		public override void Open()
		{
			base.Open();

			// Close unregisters this same instance, so each Open must be matched by a Close.
			SingletonMonobehaviour<PELNEZASessionRestarter>.Instance.RegisterCriticalProcess(this);
		}

		public override void Close()
		{
			SingletonMonobehaviour<PELNEZASessionRestarter>.Instance.UnregisterCriticalProcess(this);

			base.Close();
		}

		public void UpdateInfo(FestivalCharacterType festivalCharacterType, ILocalizedString message)
		{
			FestivalCharacter festivalCharacter = SingletonMonobehaviour<FestivalCharacterAssetCollection>.Instance.GetAsset(festivalCharacterType);
			_characterIcon.sprite = festivalCharacter.CharacterSprite;
			_characterNameLabel.LocalizedString = festivalCharacter.ColoredCharacterNameWithColonSpace;

			_messageLabel.LocalizedString = message;
		}
	}
}
