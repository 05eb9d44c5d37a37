using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using PELNEZA;

/// <summary>
/// The starter deals: a cash and a gold offer, on sale from the first start of a game for
/// durationHours, each bought once through the store. A bought deal's cranes are added to the
/// builders on each start. The availability event fires when the deals end or one is bought.
/// </summary>
public class StarterDealsManager : SingletonMonobehaviour<StarterDealsManager>, IProductConsumer
{
    private const string StorageKey = "StarterDeals";
    private const string StartKey = "Start";

    public delegate void StarterDealsAvailableChangedEventHandler(bool available);
    public event StarterDealsAvailableChangedEventHandler StarterDealsAvailableChangedEvent;

    public TOCIStoreProduct cashProduct;
    public TOCIStoreProduct goldProduct;
    public double durationHours = 48;

    private bool _wasActive;

    private static Dictionary<string, object> State
    {
        get { return Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey); }
    }

    public TOCIStoreProduct CashProduct { get { return cashProduct; } }
    public TOCIStoreProduct GoldProduct { get { return goldProduct; } }
    public bool HasBoughtCashProduct { get { return HasBought(cashProduct); } }
    public bool HasBoughtGoldProduct { get { return HasBought(goldProduct); } }

    /// <summary>
    /// UTC, as the HUD's timer counts.
    /// </summary>
    public DateTime EndDateTime
    {
        get { return new DateTime(State.GetLong(StartKey, DateTimeWrapper.UtcNow.Ticks), DateTimeKind.Utc).AddHours(durationHours); }
    }

    public double TimeRemainingSeconds
    {
        get { return Math.Max(0, (EndDateTime - DateTimeWrapper.UtcNow).TotalSeconds); }
    }

    /// <summary>
    /// On sale, with a deal not bought yet.
    /// </summary>
    public bool IsActiveAndAvailable
    {
        get { return TimeRemainingSeconds > 0 && new[] { cashProduct, goldProduct }.Any(p => p != null && !HasBought(p)); }
    }

    private void Start()
    {
        if (!State.ContainsKey(StartKey))
            State[StartKey] = DateTimeWrapper.UtcNow.Ticks;
        foreach (var product in new[] { cashProduct, goldProduct }.Where(HasBought))
            PELNEZABuilderManager.Instance.maxBuildCount += product.CraneCount;
        _wasActive = IsActiveAndAvailable;
    }

    private void Update()
    {
        if (IsActiveAndAvailable != _wasActive)
            FireAvailableChanged();
    }

    /// <summary>
    /// Buys the deal through the store; only a paid purchase gives its contents.
    /// </summary>
    public void Buy(TOCIStoreProduct product)
    {
        product.Purchase(this);
    }

    /// <summary>
    /// Gives the deal's currencies, cranes and levels, once.
    /// </summary>
    public bool ConsumeProduct(TOCIStoreProduct product)
    {
        if (HasBought(product))
            return false;
        State[product.Id] = true;
        var gameState = PELNEZAGameState.Instance;
        gameState.EarnCurrencies(product.Currencies, this);
        gameState.SetValue("Level", gameState.Level + product.LevelCount);
        PELNEZABuilderManager.Instance.maxBuildCount += product.CraneCount;
        return true;
    }

    public void FireProductConsumedEvent(TOCIStoreProduct product)
    {
        FireAvailableChanged();
    }

    private bool HasBought(TOCIStoreProduct product)
    {
        return product != null && State.GetBoolean(product.Id, false);
    }

    private void FireAvailableChanged()
    {
        _wasActive = IsActiveAndAvailable;
        if (StarterDealsAvailableChangedEvent != null)
            StarterDealsAvailableChangedEvent(_wasActive);
    }
}
