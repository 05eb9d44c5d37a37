/*
 * Maps a requirement's balance type string to its class, both when a phase is entered and when a
 * saved phase is loaded. The creating method receives the properties and the phase. The restoring
 * method finds the properties by the base key saved under
 * FestivalPhaseTransitionRequirement.RequirementBaseKey and builds from storage, leaving festival
 * and phase to ResolvePhaseTransitionRequirementDependencies, which FestivalPhase calls next. Both
 * switches must list the same types, and a type missing from either one throws
 * NotImplementedException with its name. Adding a requirement type means a case in each method,
 * with the cast to its properties class.
 */
using System;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Makes or restores phase transition requirements by the type of their balance entry. As in
    /// FestivalActivityFactory, a type must be named in each method.
    /// </summary>
    public sealed class FestivalPhaseTransitionRequirementFactory : LanvoRix.Singleton<FestivalPhaseTransitionRequirementFactory>, IFestivalPhaseTransitionRequirementFactory
    {
        public FestivalPhaseTransitionRequirement CreatePhaseTransitionRequirement(FestivalPhaseTransitionRequirementProperties properties, Festival festival, FestivalPhase festivalPhase)
        {
            switch (properties.Type)
            {
                // Each cast relies on the type string matching its properties class; for example,
                // "festivalTimeReq" is the name in FestivalTimeRequirementProperties'
                // BalancePropertyClass attribute.
                case "festivalBuildBuildingReq": return new FestivalBuildBuildingRequirement((FestivalBuildBuildingRequirementProperties)properties, festivalPhase);
                case "festivalConstructedBuildingReq": return new FestivalConstructedBuildingRequirement((FestivalConstructedBuildingRequirementProperties)properties, festivalPhase);
                case "festivalNotBuildBuildingReq": return new FestivalNotBuildBuildingRequirement((FestivalNotBuildBuildingRequirementProperties)properties, festivalPhase);
                case "festivalDeliveryReq": return new FestivalDeliveryRequirement((FestivalDeliveryRequirementProperties)properties, festivalPhase);
                case "festivalTimeReq": return new FestivalTimeRequirement((FestivalTimeRequirementProperties)properties, festivalPhase);
                case "festivalRewardAcceptedReq": return new FestivalRewardAcceptedRequirement((FestivalRewardAcceptedRequirementProperties)properties, festivalPhase);
            }

            // Reached by any type that has no case above.
            throw new NotImplementedException($"Missing FestivalPhaseTransitionRequirement creation for '{properties.Type}'");
        }

        public FestivalPhaseTransitionRequirement CreatePhaseTransitionRequirement(PELNEZA.StorageDictionary storage, Properties properties)
        {
            // The properties come from the saved base key, or from "unknown" when that key is
            // absent.
            var requirementProperties = properties.GetProperties<FestivalPhaseTransitionRequirementProperties>(storage.Get(FestivalPhaseTransitionRequirement.RequirementBaseKey, "unknown"));
            switch (requirementProperties.Type)
            {
                case "festivalBuildBuildingReq": return new FestivalBuildBuildingRequirement(storage, (FestivalBuildBuildingRequirementProperties)requirementProperties);
                case "festivalConstructedBuildingReq": return new FestivalConstructedBuildingRequirement(storage, (FestivalConstructedBuildingRequirementProperties)requirementProperties);
                case "festivalNotBuildBuildingReq": return new FestivalNotBuildBuildingRequirement(storage, (FestivalNotBuildBuildingRequirementProperties)requirementProperties);
                case "festivalDeliveryReq": return new FestivalDeliveryRequirement(storage, (FestivalDeliveryRequirementProperties)requirementProperties);
                case "festivalTimeReq": return new FestivalTimeRequirement(storage, (FestivalTimeRequirementProperties)requirementProperties);
                case "festivalRewardAcceptedReq": return new FestivalRewardAcceptedRequirement(storage, (FestivalRewardAcceptedRequirementProperties)requirementProperties);
            }

            throw new NotImplementedException($"Missing FestivalPhaseTransitionRequirement creation for '{requirementProperties.Type}'");
        }

        /// <summary>
        /// Gives a restored requirement its festival and phase after construction.
        /// </summary>
        public void ResolvePhaseTransitionRequirementDependencies(FestivalPhaseTransitionRequirement requirement, Festival festival, FestivalPhase festivalPhase)
        {
            requirement.ResolveDependencies(festival, festivalPhase);
        }
    }
}
