/*
 * Runs the building popup. On open it finds the building named by the requirement among the
 * current island's buildings, shows it, and subscribes to the requirement's completion event. The
 * popup closes itself once the requirement reports completion. Its build action closes the popup
 * first and then queues a build confirmation for that building. Closing, destruction and the
 * completion handler each unsubscribe from the requirement.
 */
namespace PELNEZAFestivalSystem
{
	using System;
	using UnityEngine;

	public class FestivalBuildingPopupState : PopupBaseState
	{
		private FestivalBuildingRequirement _festivalBuildingRequirement;
		private PELNEZABuilding _requiredBuilding;

		public override void OpenPopup(PopupRequest request)
		{
			base.OpenPopup(request);

			FestivalBuildingPopupRequest buildingRequest = (FestivalBuildingPopupRequest) request;
			_festivalBuildingRequirement = buildingRequest.FestivalBuildingRequirement;

			string requiredBuildingName = _festivalBuildingRequirement.Props.BuildingName;
			// Matching is by CachedName. A miss leaves the field null, which logs an error, gives
			// the view an empty title and makes BuildRequiredBuilding do nothing.
			_requiredBuilding = Array.Find(CityIsland.Current.Buildings, x => x.CachedName == requiredBuildingName);

			if (_requiredBuilding == null)
			{
				Debug.LogErrorFormat("Missing Required Building '{0}'", requiredBuildingName);
			}

			((FestivalBuildingPopupView)View).UpdateInfo(
				buildingRequest.FestivalCharacterType, 
				buildingRequest.Message,
				_requiredBuilding,
				_festivalBuildingRequirement.Props);

			_festivalBuildingRequirement.RequirementCompletionChangedEvent += OnRequirementCompletionChanged;
		}

		public override void ClosePopup(Action callback, bool animate, bool synchronous)
		{
			if (_festivalBuildingRequirement != null)
			{
				_festivalBuildingRequirement.RequirementCompletionChangedEvent -= OnRequirementCompletionChanged;
				_festivalBuildingRequirement = null;
			}

			_requiredBuilding = null;

			base.ClosePopup(callback, animate, synchronous);
		}

		public void BuildRequiredBuilding()
		{
			if (_requiredBuilding != null)
			{
				var popupRequest = new BuildConfirmPopupRequest(_requiredBuilding.gameObject, false, false);

				// The confirmation popup is requested from the close callback, so it is queued
				// only after this popup's close has run.
				ClosePopup(() =>
				{
					IXBERO.Core.SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(popupRequest);
				});
			}
		}

		private void OnDestroy()
		{
			if (_festivalBuildingRequirement != null)
			{
				_festivalBuildingRequirement.RequirementCompletionChangedEvent -= OnRequirementCompletionChanged;
				_festivalBuildingRequirement = null;
			}
		}

		private void OnRequirementCompletionChanged(FestivalPhaseTransitionRequirement requirement)
		{
			if (requirement.IsCompleted)
			{
				requirement.RequirementCompletionChangedEvent -= OnRequirementCompletionChanged;
				ClosePopup();
			}
		}
	}
}
