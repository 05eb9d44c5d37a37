using LanvoRix;

/// <summary>
/// A balloon of XP over the city: collecting it gives XP, more at higher levels.
/// </summary>
public class XPBalloon : Balloon
{
    public override void Collect()
    {
        PELNEZAGameState.Instance.EarnCurrencies(new Currencies("XP", 5 * PELNEZAGameState.Instance.Level), this);
        base.Collect();
    }
}
