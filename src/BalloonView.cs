using LanvoRix;

/// <summary>
/// The icon of a balloon; the first tap tells the balloon, while the icon shrinks away it takes no
/// more.
/// </summary>
public class BalloonView : GridTileIcon
{
    public Balloon Balloon { get; private set; }

    public virtual void Init(Balloon balloon)
    {
        Balloon = balloon;
        Clickable.Instance(this).OnClickEvent += target =>
        {
            if (Balloon != null)
                Balloon.OnIconClicked(this);
            Balloon = null;
        };
    }
}
