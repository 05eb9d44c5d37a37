using IXBERO.Core;

/// <summary>
/// The world map over the island. Its visibility event says whether the map is visible and whether
/// the player is visiting another island. In visiting mode the map shows other players' islands.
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

    public void HideWorldMap(Island island, bool animate)
    {
        SetVisible(false);
    }

    public void ToggleWorldMap(Island island, bool animate)
    {
        SetVisible(!IsWorldMapVisible);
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
