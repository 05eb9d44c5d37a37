using System;

/// <summary>
/// A reward of a watched video that lasts a while.
/// </summary>
public abstract class AdEffect
{
    public DateTime StartDateTime { get; set; }
    public DateTime EndDateTime { get; set; }

    public bool IsActive
    {
        get { return DateTime.UtcNow < EndDateTime; }
    }

    public virtual void OnStarted()
    {
    }

    public virtual void OnEnded()
    {
    }
}

/// <summary>
/// Collected profits count double.
/// </summary>
public class ExtraCollectAdEffect : AdEffect
{
    public const int Multiplier = 2;
}

/// <summary>
/// The game clock runs at double speed from the effect's start to its end, also when the effect
/// starts or ends while the game is closed.
/// </summary>
public class TimeAdEffect : AdEffect
{
    public override void OnStarted()
    {
        IXBERO.Scheduling.Timing.SetTimeScale(2, 1, StartDateTime);
    }

    public override void OnEnded()
    {
        IXBERO.Scheduling.Timing.SetTimeScale(1, 1, EndDateTime);
    }
}
