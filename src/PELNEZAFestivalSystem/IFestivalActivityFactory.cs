namespace PELNEZAFestivalSystem
{
	/// <summary>
	/// Creates a FestivalActivity from properties plus a festival or from a StorageDictionary, and
	/// resolves an activity's festival dependencies.
	/// </summary>
	public interface IFestivalActivityFactory
	{
		FestivalActivity CreateActivity(FestivalActivityProperties festivalActivityProperties, Festival festival);
		FestivalActivity CreateActivity(PELNEZA.StorageDictionary storage, Properties properties);
		void ResolveFestivalActivityDependencies(FestivalActivity festivalActivity, Festival festival);
	}
}
