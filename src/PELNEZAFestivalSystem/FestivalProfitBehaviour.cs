using IXBERO.Core;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The festival production of a converted commercial building.
    /// </summary>
    public class FestivalProfitBehaviour : ProfitBehaviour
    {
        /// <summary>
        /// How much faster the building produces; a watched video sets the festival's boost.
        /// </summary>
        public float ProductionMultiplier { get; private set; } = 1f;

        /// <summary>
        /// Shows a video of the festival's conversion of this building; watched to the end, it
        /// boosts the production.
        /// </summary>
        public bool ShowVideoToBoostProduction()
        {
            var building = GetComponent<CommercialFestivalBuilding>();
            var conversion = SingletonMonobehaviour<FestivalSystemManager>.Instance.GetFirstActivity<FestivalCommercialConversion>(x => x.Props.BuildingName == building.CachedName);
            return conversion != null && conversion.ShowVideoToBoostProduction((watched, clicked) =>
            {
                if (watched)
                    ProductionMultiplier = conversion.Props.ProductionBoostMultiplier;
            });
        }
    }
}
