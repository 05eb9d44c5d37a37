using PELNEZAFestivalSystem;

/// <summary>
/// The end of a festival: its stars and reward, to claim.
/// </summary>
public class FestivalRewardPopupRequest : PopupRequest
{
    public FestivalRewardPopupRequest(Festival festival) : base(typeof(FestivalRewardPopupState), true)
    {
        Festival = festival;
    }

    public Festival Festival { get; private set; }

    public override bool IsValid
    {
        get { return Festival.IsActive; }
    }
}
