/*
 * OpenPopup chooses the tile, either the placed building's own tile or a fresh preview under the
 * grid, places it at a start cell, subscribes to cell taps and turns off overlay interaction. Each
 * tap or mirroring goes through MoveTo, which rechecks the fit and retints the footprint. Confirm
 * hands the result to the builder. ClosePopup undoes what OpenPopup set up, so it has to run on
 * every path out of the popup.
 */
using System.Collections.Generic;
using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// Places a new building, or moves a placed one: the tile is shown where it would go, the player
/// moves it (a tap on a cell of the island brings it there) or mirrors it and confirms where it
/// fits. The cells under it are tinted green where it fits, red where it doesn't.
/// </summary>
public class BuildConfirmPopupState : PopupBaseState
{
    private BuildConfirmPopupRequest _request;
    private GridTile _tile;
    private GridIndex _index;
    private bool _wasMirrored;
    /// <summary>
    /// These are the cells tinted by the last MoveTo, kept so they can go back to transparent
    /// before the next tint or on close.
    /// </summary>
    private readonly List<GridElement> _tinted = new List<GridElement>();

    public GridIndex Index { get { return _index; } }

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        _request = (BuildConfirmPopupRequest)request;
        var grid = IsometricIsland.Current.grid;
        if (_request.IsMoving)
        {
            _tile = _request.BuildingPrefab.GetComponent<GridTile>();
            _tile.status = GridTile.Status.Moving;
            // The mirroring at open, restored on close when the move is left unfinished.
            _wasMirrored = _tile.mirrored;
            MoveTo(_tile.index);
        }
        else
        {
            // In build mode the tile is a preview copy. The builder later makes its own instance
            // from the prefab, so this copy is always destroyed on close.
            _tile = Instantiate(_request.BuildingPrefab, grid.transform).GetComponent<GridTile>();
            _tile.status = GridTile.Status.Preview;
            MoveTo(FirstFreeIndex(grid));
        }
        // Removed again in ClosePopup. Without that, taps would keep moving a tile that is gone.
        grid.CellTappedEvent += OnCellTapped;
        SingletonMonobehaviour<OverlayManager>.Instance.InteractionDisabled = true;
    }

    private void OnCellTapped(GridElement element)
    {
        MoveTo(element.Index);
    }

    public void MoveTo(GridIndex index)
    {
        _index = index;
        // A building being moved stays where it is until the move is confirmed. Only the target
        // index and the tint follow the taps.
        if (!_request.IsMoving)
        {
            _tile.index = index;
            _tile.UpdateTransform();
        }
        var grid = IsometricIsland.Current.grid;
        bool canPlace = grid.CanPlace(_tile, index);
        ClearTint();
        // A null footprint counts as empty, so nothing is tinted. The confirm button still follows
        // canPlace.
        _tinted.AddRange(grid.GetFootprint(index, _tile.currentSize) ?? new List<GridElement>());
        foreach (var element in _tinted)
            element.Color = canPlace ? Color.green : Color.red;
        ((BuildConfirmPopupView)View).SetCanPlace(canPlace);
    }

    private void ClearTint()
    {
        foreach (var element in _tinted)
            element.Color = GridOverlay.TransparentColor;
        _tinted.Clear();
    }

    public void Mirror()
    {
        _tile.mirrored = !_tile.mirrored;
        // currentSize and the fit are read again, because mirroring can change both.
        MoveTo(_index);
    }

    public void Confirm()
    {
        var builder = IsometricIsland.Current.Builder;
        // On failure the popup stays open and an info popup gives the reason.
        bool done = _request.IsMoving
            ? builder.Move(_tile, _index)
            : builder.Build(_request.BuildingPrefab, _index, _tile.mirrored, _request.InstantBuild) != null;
        if (done)
            ClosePopup();
        else
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key("cant_build_title"), Localization.Key(RefusalReason())));
    }

    /// <summary>
    /// Why the builder refused, in its order: the place, a free crane, the price.
    /// </summary>
    private string RefusalReason()
    {
        var builders = PELNEZABuilderManager.Instance;
        if (!IsometricIsland.Current.grid.CanPlace(_tile, _index))
            return "cant_build_here";
        // An instant build skips the crane check. So when the place fits, an instant build can
        // only have failed for lack of money.
        return !_request.InstantBuild && builders.CurrentBuildCount >= builders.MaxBuildCount ? "no_free_crane" : "not_enough_money";
    }

    public override void ClosePopup(System.Action callback, bool animate, bool synchronous)
    {
        ClearTint();
        IsometricIsland.Current.grid.CellTappedEvent -= OnCellTapped;
        if (_request.IsMoving)
        {
            if (_tile.status == GridTile.Status.Moving && _tile.mirrored != _wasMirrored)
                _tile.mirrored = _wasMirrored;
            // The status returns to Created after both a confirmed move and a cancelled one.
            _tile.status = GridTile.Status.Created;
            _tile.UpdateTransform();
        }
        else
            Destroy(_tile.gameObject);
        SingletonMonobehaviour<OverlayManager>.Instance.InteractionDisabled = false;
        base.ClosePopup(callback, animate, synchronous);
    }

    private GridIndex FirstFreeIndex(IsometricGrid grid)
    {
        for (int u = 0; u < grid.Size.u; u++)
            for (int v = 0; v < grid.Size.v; v++)
                if (grid.CanPlace(_tile, new GridIndex(u, v)))
                    return new GridIndex(u, v);
        // The cells are scanned with u outer and v inner, and the first cell that fits is used. If
        // none fits, the tile goes to (size.u − 1, size.v − 1), for example (1, 1) for a 2x2 tile,
        // and MoveTo then tints it red.
        return new GridIndex(_tile.currentSize.u - 1, _tile.currentSize.v - 1);
    }
}
