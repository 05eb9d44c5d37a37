/*
 * Popup requests that carry the data each popup state needs. Each request passes its state type to
 * the base. The build confirm and build demolish requests are enqueued, while the building request
 * passes enqueue as false.
 */
using System;
using UnityEngine;

public class BuildConfirmPopupRequest : PopupRequest
{
	public BuildConfirmPopupRequest(GameObject buildingPrefab, bool isMoving, bool instantBuild)
		: base(typeof(BuildConfirmPopupState), enqueue: true)
	{
		BuildingPrefab = buildingPrefab;
		IsMoving = isMoving;
		InstantBuild = instantBuild;
	}

	public GameObject BuildingPrefab { get; private set; }
	public bool IsMoving { get; private set; }
	public bool InstantBuild { get; private set; }
}

public class BuildDemolishPopupRequest : PopupRequest
{
	public BuildDemolishPopupRequest(PELNEZAEnums.BuildDemolishTabs tab, bool reopenLastTab = false)
		: base(typeof(BuildDemolishPopupState), enqueue: true)
	{
		Tab = tab;
		ReopenLastTab = reopenLastTab;
	}

	public PELNEZAEnums.BuildDemolishTabs Tab { get; private set; }
	public bool ReopenLastTab { get; private set; }
}

public class BuildingPopupRequest : PopupRequest
{
	public BuildingPopupRequest(LanvoRix.Building building, PELNEZAEnums.BuildingPopupContent content)
		: base(typeof(BuildingPopupState), enqueue: false)
	{
		Content = content;
		Building = building;
	}

	public LanvoRix.Building Building { get; private set; }
	public PELNEZAEnums.BuildingPopupContent Content { get; private set; }
}
