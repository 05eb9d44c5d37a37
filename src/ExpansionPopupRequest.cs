/// <summary>
/// Offers a locked block of land for cash or gold.
/// </summary>
public class ExpansionPopupRequest : PopupRequest
{
    public ExpansionPopupRequest(PELNEZAExpansions expansions, PELNEZAExpansions.ExpansionBlock block)
        : base(typeof(ExpansionPopupState), enqueue: false)
    {
        Expansions = expansions;
        Block = block;
    }

    public PELNEZAExpansions Expansions { get; private set; }
    public PELNEZAExpansions.ExpansionBlock Block { get; private set; }
}
