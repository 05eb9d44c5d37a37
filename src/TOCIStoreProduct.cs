using Billing;
using LanvoRix;
using PELNEZA;
using PELNEZAEnums;

/// <summary>
/// A product of the store: what buying it gives (currencies, cranes, levels) and its price as the
/// store shows it. One of the shop's lists without a store category is bought with gold instead.
/// </summary>
public class TOCIStoreProduct
{
    public string Id { get; set; }
    public Currencies Currencies { get; set; } = new Currencies();
    public int CraneCount { get; set; }
    public int LevelCount { get; set; }
    public string FormattedPrice { get; set; }
    public StoreProductCategory Category { get; set; }
    public int GoldPrice { get; set; }

    /// <summary>
    /// Buys the product through the store; only a paid purchase is given to the consumer.
    /// </summary>
    public void Purchase(IProductConsumer consumer)
    {
        BillingService.Purchase(Id, paid =>
        {
            if (paid && consumer.ConsumeProduct(this))
                consumer.FireProductConsumedEvent(this);
        });
    }
}
