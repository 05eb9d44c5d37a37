/// <summary>
/// The islands of the game; each one's grid is saved under its name.
/// </summary>
public enum Island
{
    None = -1,
    GoneGreenlands,
    BountyBreeze,
    DesertShore,
    JungleSlush,
    RoughRocks,
    LagoonAtoll
}
