using System;
using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// The world map over the island. Its visibility event says whether the map is visible and whether
/// the player is visiting another island. In visiting mode the map shows other players' islands.
/// Each of the player's islands has a marker on the map; a tap on it closes the map on that island.
/// </summary>
public class WorldMapController : SingletonMonobehaviour<WorldMapController>
{
    public delegate void WorldMapVisibilityEventHandler(bool visible, bool isVisiting);
    public event WorldMapVisibilityEventHandler WorldMapVisibilityEvent;

    public static WorldMapController InstanceIfAvailable
    {
        get { return IsAvailable ? Instance : null; }
    }

    public bool IsWorldMapVisible { get; private set; }

    public bool InVisitingMode { get; private set; }

    /// <summary>
    /// The player whose island is visited.
    /// </summary>
    public VisitingPlayer VisitingPlayer { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        foreach (Island island in Enum.GetValues(typeof(Island)))
        {
            if (island == Island.None)
                continue;
            var marker = new GameObject(island.ToString());
            marker.transform.SetParent(transform);
            Clickable.Instance(marker).OnClickEvent += target => HideWorldMap(island, true);
        }
    }

    /// <summary>
    /// Closes the map on the island: an unlocked one becomes the current island, a locked one is
    /// refused with a message and the map stays open.
    /// </summary>
    public void HideWorldMap(Island island, bool animate)
    {
        var islands = SingletonMonobehaviour<PELNEZAIslandsManager>.Instance;
        if (island != Island.None && island != islands.CurrentIsland && !InVisitingMode)
        {
            if (!islands.IsUnlocked(island))
            {
                SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key("island." + island), Localization.Key("island_locked")));
                return;
            }
            islands.CurrentIsland = island;
            CityIsland.Current.Load(island);
        }
        SetVisible(false);
    }

    public void ToggleWorldMap(Island island, bool animate)
    {
        if (IsWorldMapVisible)
            HideWorldMap(island, animate);
        else
            SetVisible(true);
    }

    /// <summary>
    /// Visits the player's island: the map closes on it.
    /// </summary>
    public void SetWorldMapInVisitingMode(VisitingPlayer player)
    {
        InVisitingMode = true;
        VisitingPlayer = player;
        SetVisible(false);
    }

    public void SetWorldMapInNormalMode()
    {
        InVisitingMode = false;
        VisitingPlayer = null;
    }

    private void SetVisible(bool visible)
    {
        IsWorldMapVisible = visible;
        if (WorldMapVisibilityEvent != null)
            WorldMapVisibilityEvent(visible, InVisitingMode);
    }
}
