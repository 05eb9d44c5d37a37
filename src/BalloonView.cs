using LanvoRix;

/// <summary>
/// The icon of a balloon; tapping it tells the balloon.
/// </summary>
public class BalloonView : GridTileIcon
{
    public Balloon Balloon { get; private set; }

    public virtual void Init(Balloon balloon)
    {
        Balloon = balloon;
        Clickable.Instance(this).OnClickEvent += target => Balloon.OnIconClicked(this);
    }
}
