using System;
using PELNEZAEnums;

/// <summary>
/// A balloon that a walker or vehicle carries over the city; collected or expired, it is gone.
/// </summary>
[Serializable]
public class Balloon
{
    public delegate void BalloonEventHandler(Balloon balloon);

    public event BalloonEventHandler CollectedEvent;
    public event BalloonEventHandler ExpiredEvent;

    public Balloon(GridTileIconType gridTileIcon)
    {
        GridTileIcon = gridTileIcon;
    }

    /// <summary>
    /// The icon that shows the balloon.
    /// </summary>
    public GridTileIconType GridTileIcon { get; private set; }

    public void Collect()
    {
        if (CollectedEvent != null)
            CollectedEvent(this);
    }

    public void Expire()
    {
        if (ExpiredEvent != null)
            ExpiredEvent(this);
    }
}
