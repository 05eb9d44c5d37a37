using LanvoRix;
using UnityEngine;

/// <summary>
/// A building of the game: bought for its price, it gives its construction XP when it is built,
/// and adds its happiness to the island.
/// </summary>
public class PELNEZABuilding : UpgradableBuilding
{
    public Currencies purchasePrice = new Currencies("Cash", 100);
    public Currencies constructionXP = new Currencies("XP", 10);
    public int baseHappinessValue;
    public int[] unlockLevels = { 1 };

    public Currencies PurchasePrice { get { return purchasePrice; } }

    public virtual int Happiness { get { return Activated ? baseHappinessValue : 0; } }

    /// <summary>
    /// The price with the gold that skips the construction time.
    /// </summary>
    public Currencies GetImmediateConstructionCost()
    {
        return purchasePrice + new Currencies("Gold", SpeedupCost(constructionTime));
    }

    /// <summary>
    /// The icons above the building.
    /// </summary>
    protected GridTileIconManager _gridTileIconManager { get { return GetComponentInChildren<GridTileIconManager>(); } }

    protected virtual void Start()
    {
        Clickable.Instance(this).OnClickEvent += ClickHandler;
    }

    /// <summary>
    /// A tap on a placed building collects its profit when one is ready, else selects it.
    /// </summary>
    protected void ClickHandler(GameObject target)
    {
        if (tile.status != GridTile.Status.Created)
            return;
        var profit = GetComponent<CommercialProfitBehaviour>();
        if (profit != null && profit.ProfitReady)
            profit.Collect();
        else
            OverlayManager.Instance.Select(this);
    }

    protected override void OnConstructionCompleted()
    {
        base.OnConstructionCompleted();
        PELNEZAGameState.Instance.EarnCurrencies(constructionXP, this);
    }
}
