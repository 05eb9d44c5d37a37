/*
 * Builds a generic popup for a festival's reward building. Its title is the festival's string
 * reference, its text is a formatted help line that names the same reference, and it has an ok
 * button and the building preview sprite.
 */
using IXBERO.Core;
using PELNEZA.Translation;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// A notice of the building that a festival's success rewards.
    /// </summary>
    public class FestivalRewardInfoPopupRequest : GenericPopupRequest
    {
        /// <summary>
        /// props.StringReference appears twice: once as the title key and once as the argument to
        /// the help text's format.
        /// </summary>
        public FestivalRewardInfoPopupRequest(FestivalProperties props)
            : base(Localization.Key(props.StringReference),
                Localization.Format(Localization.Key("help_and_get_super_rare_building"), Localization.Key(props.StringReference)),
                Localization.Key("ok"), null, SingletonMonobehaviour<FestivalUIAssetCollection>.Instance.GetAsset(FestivalUISpriteType.FestivalBuildingPreview),
                null, null, null, true, false)
        {
        }
    }
}
