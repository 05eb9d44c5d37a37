/// <summary>
/// The starter deals popup. A deal is bought through the StarterDealsManager; the view hears the
/// change and shows the deal bought, or closes when none is left.
/// </summary>
public class StarterDealsPopupState : PopupBaseState
{
    public void HandleCashIAPClicked()
    {
        StarterDealsManager.Instance.Buy(StarterDealsManager.Instance.CashProduct);
    }

    public void HandleGoldIAPClicked()
    {
        StarterDealsManager.Instance.Buy(StarterDealsManager.Instance.GoldProduct);
    }
}
