/// <summary>
/// Balloon factory that produces XPBalloon instances, but only while the base factory allows it,
/// game state is available and the max level isn't reached.
/// </summary>
public class XPBalloonFactory : BalloonFactory
{
    public XPBalloonFactory() : base()
    { }

    public XPBalloonFactory(PELNEZA.StorageDictionary storage) : base(storage)
    { }

    public override bool CanProduce()
    {
        return base.CanProduce() && PELNEZAGameState.IsAvailable && !PELNEZAGameState.Instance.ReachedMaxLevel;
    }

    override protected Balloon CreateBalloonInstance()
    {
        return new XPBalloon();
    }
}
