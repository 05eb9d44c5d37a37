using LanvoRix;
using IXBERO.Core;

/// <summary>
/// Requests the crane queue popup, valid only while the builder manager reports at least one
/// current build.
/// </summary>
public class CraneQueuePopupRequest : PopupRequest
{
    public CraneQueuePopupRequest() : base(typeof(CraneQueuePopupState), true) { }

    public override bool IsValid
    {
        get
        {
            return SingletonMonobehaviour<PELNEZABuilderManager>.Instance.CurrentBuildCount > 0;
        }
    }
}
