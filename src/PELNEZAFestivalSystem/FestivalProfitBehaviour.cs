namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The festival production of a converted commercial building.
    /// </summary>
    public class FestivalProfitBehaviour : ProfitBehaviour
    {
        public void ShowVideoToBoostProduction()
        {
        }
    }
}
