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

    private readonly SpeechBalloonType _missionType;

    /// <summary>
    /// A walker's speech balloon.
    /// </summary>
    public Balloon() : this(GridTileIconType.WalkerBalloon)
    {
    }

    public Balloon(GridTileIconType gridTileIcon)
    {
        GridTileIcon = gridTileIcon;
    }

    public Balloon(GridTileIconType gridTileIcon, SpeechBalloonType missionType) : this(gridTileIcon)
    {
        _missionType = missionType;
    }

    /// <summary>
    /// The icon that shows the balloon.
    /// </summary>
    public GridTileIconType GridTileIcon { get; private set; }

    /// <summary>
    /// What the balloon's speech bubble shows.
    /// </summary>
    public virtual SpeechBalloonType MissionType { get { return _missionType; } }

    /// <summary>
    /// Whether the balloon may show now.
    /// </summary>
    public virtual bool IsAvailable { get { return true; } }

    /// <summary>
    /// A tap on the balloon's icon collects it.
    /// </summary>
    public virtual void OnIconClicked(BalloonView balloonView)
    {
        Collect();
    }

    public virtual void Collect()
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
