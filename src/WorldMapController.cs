using IXBERO.Core;

/// <summary>
/// The world map over the island. Its visibility event says whether the map is visible and whether
/// the player is visiting another island.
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
}
