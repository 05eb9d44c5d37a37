/*
 * A festival hint speech balloon that stores a localization key given by its factory. When
 * collected, it requests a popup announcing that the current festival will come to town.
 */
using PELNEZA;
using PELNEZA.Translation;
using IXBERO.Core;

namespace PELNEZAFestivalSystem
{
    public class FestivalHintBalloon : Balloon
    {
        public FestivalHintBalloon(string localizationKey)
            : base(PELNEZAEnums.GridTileIconType.FestivalHintBalloon, PELNEZAEnums.SpeechBalloonType.FestivalHint)
        {
            LocalizationKey = localizationKey;
        }

        public string LocalizationKey {get; private set; }

        public override void Collect()
        {
            base.Collect();
            // The festival name is localized from the current festival's string reference and
            // inserted into the message, so the director must have a current festival when the
            // balloon is collected.
            var festivalName = Localization.Key(SingletonMonobehaviour<FestivalSystemManager>.Instance.FestivalDirector.CurrentFestival.Props.StringReference);
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(
                new GenericPopupRequest(
                    festivalName,
                    Localization.Format(Localization.Key("x_will_come_to_town"), festivalName),
                    Localization.Key("ok"),
                    null,
                    SingletonMonobehaviour<UISpriteAssetCollection>.Instance.GetAsset(PELNEZAEnums.UISpriteType.FestivalIcon),
                    null,
                    null,
                    null,
                    true,
                    false));
        }
    }
}
