using System;
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using PELNEZAEnums;

/// <summary>
/// The road mode, where the HUD shows its RoadSelection buttons: a tap on a free cell lays a road
/// (a bridge where the cell is water), a tap on a road removes it, one tile at a time. Roads are
/// not buildings, so the builder lays them without a price. Closing the mode returns to the island.
/// </summary>
public class RoadSelectionPopupState : PopupBaseState
{
    private IsometricIsland _island;

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        _island = IsometricIsland.Current;
        _island.grid.CellTappedEvent += OnCellTapped;
        SingletonMonobehaviour<OverlayManager>.Instance.InteractionDisabled = true;
    }

    public override void ClosePopup(Action callback, bool animate, bool synchronous)
    {
        if (_island != null)
            _island.grid.CellTappedEvent -= OnCellTapped;
        SingletonMonobehaviour<OverlayManager>.Instance.InteractionDisabled = false;
        base.ClosePopup(callback, animate, synchronous);
    }

    private void OnCellTapped(GridElement element)
    {
        if (element.Tile != null)
        {
            if (element.Tile.GetComponent<Road>() != null)
                _island.destroyer.DestroyTile(element.Tile);
            return;
        }
        var builder = _island.Builder;
        var roads = builder.prefabs.Where(p => p.GetComponent<Road>() != null && (p.GetComponent<Road>().type & (int)RoadType.Road) != 0);
        // The first road prefab whose surface fits the cell.
        if (roads.Any(prefab => builder.Build(prefab, element.Index, false, false) != null))
            PELNEZAAudioManager.Instance.PlayClip(Clip.PlaceRoad);
    }
}
