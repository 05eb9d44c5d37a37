/*
 * Registers a building requirement type under the balance key "festivalNotBuildBuildingReq"; it
 * adds no fields or logic, so its behaviour all comes from FestivalBuildingRequirementProperties.
 */
namespace PELNEZAFestivalSystem
{
	[PELNEZA.BalancePropertyClass ("festivalNotBuildBuildingReq", false)]
	public class FestivalNotBuildBuildingRequirementProperties: FestivalBuildingRequirementProperties
	{
		public FestivalNotBuildBuildingRequirementProperties (PELNEZA.CombinedPropertiesDictionary propsDict, string baseKey): base(propsDict, baseKey) 
		{

		}
	}
}
