using System;

/// <summary>
/// What the main screen shows; a HUD element lists the states it is visible in.
/// </summary>
[Flags]
public enum HUDViewState
{
    Island = 1,
    Visiting = 2,
    WorldMap = 4,
    Confirm = 8,
    RoadSelection = 16
}
