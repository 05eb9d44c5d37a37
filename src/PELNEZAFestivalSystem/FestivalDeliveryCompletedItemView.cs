/*
 * One row of the completed-delivery section. It fills a character's portrait, name and success
 * message from one delivery's properties, and tints the name's shadow and outline in that
 * character's colour. Unlike the in-progress row it holds no wallet link, so it needs no teardown
 * and can be initialised again at any time.
 */
using PELNEZAFestivalSystem;
using IXBERO.Core;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
    public class FestivalDeliveryCompletedItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _characterImage = null;

        [SerializeField]
        private LocalizedText _characterNameLabel = null;

        [SerializeField]
        private Shadow _characterNameShadow = null;

        [SerializeField]
        private Outline _characterNameOutline = null;

        [SerializeField]
        private LocalizedText _messageLabel = null;

        public void Init(FestivalDeliveryProperties deliveryProps)
        {
            _messageLabel.LocalizedString = deliveryProps.SuccessMessageProperties.FormattedMessage;

            FestivalCharacter character = FestivalCharacterAssetCollection.Instance.GetAsset(deliveryProps.Character);

            _characterImage.sprite = character.CharacterSprite;
            _characterNameLabel.LocalizedString = character.CharacterName;
            _characterNameShadow.effectColor = character.CharacterColor;
            _characterNameOutline.effectColor = character.CharacterColor;
        }
    }
}
