using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using PELNEZAEnums;
using UnityEngine;

/// <summary>
/// The build menu, with a tab of the buildings the player's level unlocks and a tab of the
/// demolitions under way.
/// </summary>
public class BuildDemolishPopupState : PopupBaseState
{
    private static BuildDemolishTabs _lastTab;

    public BuildDemolishTabs Tab { get; private set; }

    /// <summary>
    /// The prefabs of the buildings that the player's level has unlocked, and of those in the
    /// player's stock of reward buildings.
    /// </summary>
    public List<GameObject> BuildableBuildings
    {
        get
        {
            int level = SingletonMonobehaviour<PELNEZAGameState>.Instance.Level;
            return IsometricIsland.Current.Builder.prefabs.Where(p => p.GetComponent<PELNEZABuilding>() != null
                && (p.GetComponent<PELNEZABuilding>().unlockLevels[0] <= level || InStock(p) > 0)).ToList();
        }
    }

    private static int InStock(GameObject prefab)
    {
        return SingletonMonobehaviour<PELNEZARewardBuildingInventory>.Instance.GetAmountAvailable(prefab.name);
    }

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        var buildDemolishRequest = (BuildDemolishPopupRequest)request;
        ShowTab(buildDemolishRequest.ReopenLastTab ? _lastTab : buildDemolishRequest.Tab);
    }

    public void ShowTab(BuildDemolishTabs tab)
    {
        Tab = _lastTab = tab;
        var view = (BuildDemolishPopupView)View;
        if (tab == BuildDemolishTabs.Build)
            view.ShowBuildings(BuildableBuildings.Select(p => p.GetComponent<PELNEZABuilding>()), b => InStock(b.gameObject));
        else
            view.ShowBuildings(IsometricIsland.Current.destroyer.DemolishList.OfType<PELNEZABuilding>());
    }

    /// <summary>
    /// The bulldozer on the Demolish tab opens its queue.
    /// </summary>
    public void OpenBulldozerQueue()
    {
        ClosePopup(() => SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new BulldozerQueuePopupRequest()));
    }

    public void SelectBuilding(GameObject prefab, bool instant)
    {
        ClosePopup(() => SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new BuildConfirmPopupRequest(prefab, false, instant)));
    }
}
