using System;
using System.Collections.Generic;
using IXBERO.Core;
using LanvoRix;

/// <summary>
/// The sale of cash or gold in the shop, as the game's web service announces it in its settings:
/// "sale" (a PELNEZAEnums.SaleTypes name) until "saleExpiration" (UTC ticks).
/// </summary>
public class PELNEZASaleManager : SingletonMonobehaviour<PELNEZASaleManager>
{
    private const string SaleKey = "sale";
    private const string ExpirationKey = "saleExpiration";

    public class Sale
    {
        public bool Cash;
        public bool Gold;
        public DateTime Expiration;

        public bool HasSale
        {
            get { return (Cash || Gold) && DateTime.UtcNow < Expiration; }
        }
    }

    public delegate void SaleChangedEventHandler(Sale oldSale, Sale newSale);
    public event SaleChangedEventHandler SaleChanged;

    private Sale _currentSale = new Sale();

    public static PELNEZASaleManager InstanceIfAvailable
    {
        get { return IsAvailable ? Instance : null; }
    }

    public Sale CurrentSale
    {
        get { return _currentSale; }
    }

    private void Start()
    {
        var game = ServiceLocator.Find<IGameInterface>();
        if (game != null)
            game.RegisterPullRequestCompletedHandler(() => ReadSale(game.GetServerSettings()));
    }

    /// <summary>
    /// A sale whose expiration has passed is announced as ended.
    /// </summary>
    private void Update()
    {
        if ((_currentSale.Cash || _currentSale.Gold) && !_currentSale.HasSale)
            ReadSale(new Dictionary<string, object>());
    }

    private void ReadSale(Dictionary<string, object> settings)
    {
        object type;
        var sale = new Sale();
        if (settings.TryGetValue(SaleKey, out type))
        {
            sale.Cash = (string)type == PELNEZAEnums.SaleTypes.CashSale.ToString();
            sale.Gold = (string)type == PELNEZAEnums.SaleTypes.GoldSale.ToString();
            sale.Expiration = new DateTime(Convert.ToInt64(settings[ExpirationKey]), DateTimeKind.Utc);
        }
        var old = _currentSale;
        _currentSale = sale;
        if (SaleChanged != null)
            SaleChanged(old, sale);
    }
}
