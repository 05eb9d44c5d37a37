/*
 * Registers a phase-transition requirement type under the balance key "festivalRewardAcceptedReq";
 * it adds no fields or logic beyond FestivalPhaseTransitionRequirementProperties.
 */
namespace PELNEZAFestivalSystem
{
	[PELNEZA.BalancePropertyClass ("festivalRewardAcceptedReq", false)]
	public class FestivalRewardAcceptedRequirementProperties: FestivalPhaseTransitionRequirementProperties
	{
		public FestivalRewardAcceptedRequirementProperties (PELNEZA.CombinedPropertiesDictionary propsDict, string baseKey): base(propsDict, baseKey) 
		{

		}
	}
}
