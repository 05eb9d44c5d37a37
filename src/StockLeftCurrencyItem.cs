using IXBERO.Core;
using PELNEZA.Translation;
using PELNEZAFestivalSystem;
using Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One festival currency left in the wallet at the festival's end: its icon and amount.
/// </summary>
public class StockLeftCurrencyItem : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private LocalizedText _amountLabel;
    [SerializeField] private Tweener _tweener;

    public void Init(FestivalCurrency currency)
    {
        _icon.sprite = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance.GetAsset(currency);
        _amountLabel.LocalizedString = Localization.Integer(currency.Amount);
        _tweener.Reset();
    }

    public void StartTweening()
    {
        _tweener.Play();
    }
}
