/*
 * Shows a starter deal: Init sets four localized labels and then lets UpdateLook style the entry
 * by whether it was already bought.
 */
using UnityEngine;
using UnityEngine.UI;
using PELNEZA.Translation;

public class StarterDealItem : MonoBehaviour
{
    [SerializeField] private LocalizedText _amountLabel;
    [SerializeField] private LocalizedText _bonusAmountLabel;
    [SerializeField] private LocalizedText _bonusTextLabel;
    [SerializeField] private LocalizedText _priceLabel;
    [SerializeField] private Button _backgroundButton;
    [SerializeField] private GameObject _button;
    [SerializeField] private Graphic[] _renderers;

    public void Init(ILocalizedString amount, ILocalizedString bonusAmount, ILocalizedString bonusText, ILocalizedString price, bool bought)
    {
        _amountLabel.LocalizedString = amount;
        _bonusAmountLabel.LocalizedString = bonusAmount;
        _bonusTextLabel.LocalizedString = bonusText;
        _priceLabel.LocalizedString = price;
        // Runs on every Init, so calling Init again with a new bought flag restyles the entry.
        UpdateLook(bought);
    }

    /// <summary>
    /// When bought, disables the background button, hides the button object and gives each listed
    /// graphic the gray button material; otherwise enables them and uses the blue UI material.
    /// </summary>
    private void UpdateLook(bool bought)
    {
        _backgroundButton.interactable = !bought;
        _button.SetActive(!bought);
        var boughtMaterial = MaterialAssetCollection.Instance.GetAsset(bought ? PELNEZAEnums.MaterialType.BUTTON_GRAY : PELNEZAEnums.MaterialType.UI_BLUE);
        foreach(var r in _renderers)
            r.material = boughtMaterial;
    }
}
