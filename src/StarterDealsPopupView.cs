/*
 * Shows a popup with two purchase offers and a countdown label. Open subscribes to the manager's
 * availability-changed event and then calls UpdateData, and every later change reruns UpdateData.
 * UpdateData closes the popup through its state when the deals are not active and available.
 * Otherwise it fills in each offer and restarts the one-second timer coroutine. Close and
 * OnDestroy remove the event handler, and button clicks are passed on to the popup state.
 */
using IXBERO.Core;
using PELNEZA;
using PELNEZA.Translation;
using System;
using System.Collections;
using UnityEngine;

public class StarterDealsPopupView : PopupBaseView
{
    [SerializeField]
    private LocalizedText _timerLabel;
    [SerializeField]
    private StarterDealItem _cashItem;
    [SerializeField]
    private StarterDealItem _goldItem;

    /// <summary>
    /// Keeps the running timer coroutine so UpdateData can stop it before starting another, which
    /// leaves one loop writing the label.
    /// </summary>
    private IEnumerator _timerRoutine;

    private void OnDestroy()
    {
        // Only unsubscribes while the manager reports itself available during teardown.
        if (SingletonMonobehaviour<StarterDealsManager>.IsAvailable)
        {
            SingletonMonobehaviour<StarterDealsManager>.Instance.StarterDealsAvailableChangedEvent -= OnStarterDealsAvailableChanged;
        }
    }

    public override void Open()
    {
        base.Open();
        // Subscribed before UpdateData, which may close the popup (and unsubscribe) at once.
        SingletonMonobehaviour<StarterDealsManager>.Instance.StarterDealsAvailableChangedEvent += OnStarterDealsAvailableChanged;
        this.UpdateData();
    }

    public override void Close()
    {
        base.Close();
        // Removing a handler that is no longer attached is a no-op for C# events, so Close and
        // OnDestroy can both run.
        SingletonMonobehaviour<StarterDealsManager>.Instance.StarterDealsAvailableChangedEvent -= OnStarterDealsAvailableChanged;
    }

    public void UpdateData()
    {
        if (!SingletonMonobehaviour<StarterDealsManager>.Instance.IsActiveAndAvailable)
        {
            ((StarterDealsPopupState)this.State).ClosePopup();
            // Returning here leaves the offer items and the timer as they were.
            return;
        }

        var cashProduct = SingletonMonobehaviour<StarterDealsManager>.Instance.CashProduct;
        // A missing product hides its card and skips Init, so only existing offers are shown.
        _cashItem.gameObject.SetActive(cashProduct != null);
        if (cashProduct != null)
        {
            decimal cash = cashProduct.Currencies.GetValue("Cash");
            decimal cranes = cashProduct.CraneCount;
            _cashItem.Init(
                Localization.Integer(cash),
                Localization.Format(Localization.Key("plus"), Localization.Integer(cranes)),
                Localization.Format(cranes == 1 ? Localization.Key("iap.title.cranes$1") : Localization.Key("iap.title.cranes$n"), Localization.Integer(cranes)),
                Localization.Literal(cashProduct.FormattedPrice),
                SingletonMonobehaviour<StarterDealsManager>.Instance.HasBoughtCashProduct
            );
        }

        var goldProduct = SingletonMonobehaviour<StarterDealsManager>.Instance.GoldProduct;
        _goldItem.gameObject.SetActive(goldProduct != null);
        if (goldProduct != null)
        {
            decimal gold = goldProduct.Currencies.GetValue("Gold");
            decimal levels = goldProduct.LevelCount;
            _goldItem.Init(
                Localization.Integer(gold),
                Localization.Format(Localization.Key("plus"), Localization.Integer(levels)),
                Localization.Format(levels == 1 ? Localization.Key("iap.title.levels$1") : Localization.Key("iap.title.levels$n"), Localization.Integer(levels)),
                Localization.Literal(goldProduct.FormattedPrice),
                SingletonMonobehaviour<StarterDealsManager>.Instance.HasBoughtGoldProduct
            );
        }

        if (_timerRoutine != null)
        {
            StopCoroutine(_timerRoutine);
        }
        StartCoroutine(_timerRoutine = this.TimerRoutine());
    }

    public void OnCashIAPClicked()
    {
        ((StarterDealsPopupState)this.State).HandleCashIAPClicked();
    }

    public void OnGoldIAPClicked()
    {
        ((StarterDealsPopupState)this.State).HandleGoldIAPClicked();
    }

    private void OnStarterDealsAvailableChanged(bool available)
    {
        this.UpdateData();
    }

    private IEnumerator TimerRoutine()
    {
        var second = new WaitForSeconds(1f);
        while (true)
        {
            // Reads the manager's remaining seconds on every tick instead of counting down
            // locally; 3725 seconds becomes a span of 1 h 2 min 5 s.
            var timeSpan = TimeSpan.FromSeconds(SingletonMonobehaviour<StarterDealsManager>.Instance.TimeRemainingSeconds);
            _timerLabel.LocalizedString = Localization.FullTimeSpan(timeSpan, true);
            // One WaitForSeconds instance is reused for every tick.
            yield return second;
        }
    }
}
