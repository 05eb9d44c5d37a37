using System.Linq;
using LanvoRix;
using PELNEZA.Translation;

/// <summary>
/// Tells the player what they received, one currency a line, in the generic popup with an OK
/// button; queued behind other popups.
/// </summary>
public class ReceiveRewardPopupRequest : GenericPopupRequest
{
    public ReceiveRewardPopupRequest(Currencies reward)
        : base(Localization.Key("reward_received"),
            Localization.Lines(reward.Names.Select(name => Localization.Format("{0} {1}", Localization.Integer(reward.GetValue(name)), Localization.Key(name)))),
            Localization.Key("ok"), null, null, null, null, null, true, true)
    {
    }
}
