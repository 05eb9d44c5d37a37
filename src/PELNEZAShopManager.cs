using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using PELNEZA;
using PELNEZAEnums;

/// <summary>
/// The shop's products, by list, as the game ships them (Products.json). A product with a store
/// category is bought through the store; one without is cash bought with gold. Cranes bought are
/// added to the builders on each start.
/// </summary>
public class PELNEZAShopManager : SingletonMonobehaviour<PELNEZAShopManager>, IProductConsumer
{
    private const string StorageKey = "Shop";
    private const string CranesKey = "Cranes";

    private readonly Dictionary<ShopType, List<TOCIStoreProduct>> _products = new Dictionary<ShopType, List<TOCIStoreProduct>>();

    private static Dictionary<string, object> State
    {
        get { return Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey); }
    }

    protected override void Awake()
    {
        base.Awake();
        Dictionary<string, object> data;
        using (var reader = new StreamReader(GetType().Assembly.GetManifestResourceStream("Products.json")))
            data = (Dictionary<string, object>)MiniJSON.Json.Deserialize(reader.ReadToEnd());
        foreach (var list in data)
            _products[(ShopType)Enum.Parse(typeof(ShopType), list.Key)] = ((List<object>)list.Value).Cast<Dictionary<string, object>>().Select(product => new TOCIStoreProduct
            {
                Id = (string)product["id"],
                Category = (StoreProductCategory)Enum.Parse(typeof(StoreProductCategory), product.GetString("category", "Unknown")),
                Currencies = ((Dictionary<string, object>)product.Get("currencies", (object)new Dictionary<string, object>()))
                    .Aggregate(new Currencies(), (sum, pair) => sum + new Currencies(pair.Key, Convert.ToDecimal(pair.Value))),
                CraneCount = product.GetInt("cranes", 0),
                GoldPrice = product.GetInt("goldPrice", 0),
            }).ToList();
    }

    private void Start()
    {
        SingletonMonobehaviour<PELNEZABuilderManager>.Instance.maxBuildCount += State.GetInt(CranesKey, 0);
    }

    public List<TOCIStoreProduct> GetProducts(ShopType type)
    {
        List<TOCIStoreProduct> products;
        return _products.TryGetValue(type, out products) ? products : new List<TOCIStoreProduct>();
    }

    /// <summary>
    /// A store product goes to the store. Cash is bought with gold, counted as gold spent on the
    /// cash exchange; false when the gold is not there, and nothing changes.
    /// </summary>
    public bool Buy(TOCIStoreProduct product)
    {
        if (product.Category != StoreProductCategory.Unknown)
        {
            product.Purchase(this);
            return true;
        }
        if (!PELNEZAGameState.Instance.SpendCurrencies(new Currencies("Gold", product.GoldPrice), null))
            return false;
        SingletonMonobehaviour<PELNEZAGameStats>.Instance.AddGoldSpentOnCashExchange(product.GoldPrice);
        if (ConsumeProduct(product))
            FireProductConsumedEvent(product);
        return true;
    }

    public bool ConsumeProduct(TOCIStoreProduct product)
    {
        PELNEZAGameState.Instance.EarnCurrencies(product.Currencies, this);
        SingletonMonobehaviour<PELNEZABuilderManager>.Instance.maxBuildCount += product.CraneCount;
        State[CranesKey] = (long)(State.GetInt(CranesKey, 0) + product.CraneCount);
        return true;
    }

    public void FireProductConsumedEvent(TOCIStoreProduct product)
    {
        PELNEZAAudioManager.Instance.PlayClip(Clip.IAPCompleted);
    }
}
