/*
 * Shop popup view. ShowProducts selects the tab, sets the title from the tab's name, destroys the
 * rows shown before and builds one row per product from a hidden prefab. Each row shows a
 * description, a price and an icon, and its buy action goes to ShopPopupState with that product.
 * Tab clicks are handed to the state as a ShopMenuTabs value.
 */
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using PELNEZA.Translation;
using PELNEZAEnums;
using UnityEngine;

public class ShopPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private TabView _tabView;
    [SerializeField] private LocalizedText _titleLabel;
    [SerializeField] private ShopItem _shopItemPrefab;
    #pragma warning restore 0649

    public TabView TabView { get { return _tabView; } }
    public List<ShopItem> Items { get; private set; } = new List<ShopItem>();

    /// <summary>
    /// A row for each product: what it gives, and its price in gold or as the store shows it.
    /// </summary>
    public void ShowProducts(ShopMenuTabs tab, List<TOCIStoreProduct> products)
    {
        _tabView.ActiveTabIndex = (int)tab;
        // The title key comes from the enum name in lower case, so a tab named Gold would give the
        // key shop_gold.
        _titleLabel.LocalizedString = Localization.Key("shop_" + tab.ToString().ToLower());
        // Items starts as an empty list, so the first call has nothing to destroy.
        foreach (var item in Items)
            Destroy(item.gameObject);
        var sprites = SingletonMonobehaviour<UISpriteAssetCollection>.Instance;
        Items = products.Select(product =>
        {
            var item = Instantiate(_shopItemPrefab, transform);
            item.SetVisible(true);
            // The price is shown in gold when GoldPrice is above zero, and otherwise the store's
            // formatted price is shown as it is. The icon is the crane for crane products, big
            // cash when the product holds cash, and big gold in every other case.
            item.Init(() => ((ShopPopupState)State).Buy(product), Description(product),
                product.GoldPrice > 0 ? Amount(product.GoldPrice, "gold") : Localization.Literal(product.FormattedPrice),
                sprites.GetAsset(product.CraneCount > 0 ? UISpriteType.Crane : PELNEZAUtilities.HasCash(product.Currencies) ? UISpriteType.CashBig : UISpriteType.GoldBig),
                sprites.GetAsset(UISpriteType.NormalShopItemBackground));
            return item;
        }).ToList();
        // The template stays hidden, because every copy is made visible on its own above.
        _shopItemPrefab.SetVisible(false);
    }

    public void OnTabClicked(int tab)
    {
        ((ShopPopupState)State).ShowTab((ShopMenuTabs)tab);
    }

    private static ILocalizedString Description(TOCIStoreProduct product)
    {
        // Crane products use the singular title for exactly one crane and the plural title
        // otherwise. Other products show the amount of their first named currency, keyed by that
        // name in lower case, so 500 Cash gives 500 and the key cash.
        if (product.CraneCount > 0)
            return Localization.Format(Localization.Key(product.CraneCount == 1 ? "iap.title.cranes$1" : "iap.title.cranes$n"), Localization.Integer(product.CraneCount));
        var currency = product.Currencies.Names.First();
        return Amount(product.Currencies.GetValue(currency), currency.ToLower());
    }

    private static ILocalizedString Amount(decimal amount, string currencyKey)
    {
        // The amount is shown as an integer, then a space, then the localized currency name.
        return Localization.Format("{0} {1}", Localization.Integer(amount), Localization.Key(currencyKey));
    }
}
