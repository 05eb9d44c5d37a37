using System.Collections.Generic;
using IXBERO.Core;
using PELNEZA.Translation;
using PELNEZAEnums;

/// <summary>
/// The shop: the requested tab's products, a row each. With showAll every tab that has products
/// is on, else only the requested one. While a sale of a currency runs, its tab lists the sale's
/// products instead.
/// </summary>
public class ShopPopupState : PopupBaseState
{
    public ShopMenuTabs Tab { get; private set; }

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        var shopRequest = (ShopPopupRequest)request;
        var tabs = ((ShopPopupView)View).TabView;
        for (int i = 0; i < tabs.TotalTabsAmount; i++)
            tabs.SetTabActive(i, i == (int)shopRequest.Tab || shopRequest.ShowAll && ProductsOf((ShopMenuTabs)i).Count > 0);
        if (PELNEZASaleManager.IsAvailable)
            PELNEZASaleManager.Instance.SaleChanged += OnSaleChanged;
        ShowTab(shopRequest.Tab);
    }

    public override void Leave(State newState)
    {
        base.Leave(newState);
        if (PELNEZASaleManager.IsAvailable)
            PELNEZASaleManager.Instance.SaleChanged -= OnSaleChanged;
    }

    public void ShowTab(ShopMenuTabs tab)
    {
        Tab = tab;
        ((ShopPopupView)View).ShowProducts(tab, ProductsOf(tab));
    }

    /// <summary>
    /// Cash bought without the gold for it is refused with a message.
    /// </summary>
    public void Buy(TOCIStoreProduct product)
    {
        if (!SingletonMonobehaviour<PELNEZAShopManager>.Instance.Buy(product))
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key("oops_three_dots"), Localization.Key("not_enough_gold")));
    }

    private void OnSaleChanged(PELNEZASaleManager.Sale oldSale, PELNEZASaleManager.Sale newSale)
    {
        ShowTab(Tab);
    }

    private static List<TOCIStoreProduct> ProductsOf(ShopMenuTabs tab)
    {
        var sale = PELNEZASaleManager.InstanceIfAvailable != null ? PELNEZASaleManager.InstanceIfAvailable.CurrentSale : null;
        bool onSale = sale != null && sale.HasSale;
        ShopType type;
        switch (tab)
        {
            case ShopMenuTabs.Gold: type = onSale && sale.Gold ? ShopType.Shop_goldSale : ShopType.Shop_gold; break;
            case ShopMenuTabs.Cash: type = onSale && sale.Cash ? ShopType.Shop_cashSale : ShopType.Shop_cash; break;
            case ShopMenuTabs.Cranes: type = ShopType.Shop_cranes; break;
            default: type = ShopType.Shop_residential + (tab - ShopMenuTabs.Residential); break;
        }
        return SingletonMonobehaviour<PELNEZAShopManager>.Instance.GetProducts(type);
    }
}
