namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The festival a tab of the festival popup shows.
    /// </summary>
    public class FestivalContentParam : ContentParam
    {
        public FestivalContentParam(Festival festival)
        {
            Festival = festival;
        }

        public Festival Festival { get; private set; }
    }
}
