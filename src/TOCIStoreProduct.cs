using LanvoRix;

/// <summary>
/// A product of the store: what buying it gives (currencies, cranes, levels) and its price as the
/// store shows it.
/// </summary>
public class TOCIStoreProduct
{
    public string Id { get; set; }
    public Currencies Currencies { get; set; } = new Currencies();
    public int CraneCount { get; set; }
    public int LevelCount { get; set; }
    public string FormattedPrice { get; set; }
}
