/*
 * Fills an unlock-building popup: UpdateInfo stores the building, sets the title and subtitle, and
 * sets the island image from the island the building unlocks. While the building is not yet
 * activated, it also shows the buy buttons with cash, gold, crane and time costs. Buy clicks go to
 * the popup's UnlockBuildingPopupState unless the popup is closed.
 */
using PELNEZA;
using PELNEZA.Translation;
using IXBERO.Core;
using UnityEngine;
using UnityEngine.UI;

public class UnlockBuildingPopupView : PopupBaseView
{
    [SerializeField] LocalizedText _titleLabel = default;
    [SerializeField] LocalizedText _subtitleLabel = default;
    [SerializeField] Image _islandImage = default;
    [SerializeField] GameObject _buyButtonsRoot = default;
    [SerializeField] LocalizedText _cashCost = default;
    [SerializeField] LocalizedText _goldCost = default;
    [SerializeField] LocalizedText _craneCostText = default;
    [SerializeField] LocalizedText _timeCostText = default;
    [SerializeField] LocalizedText _goldButtonLabel = default;

    PELNEZAUnlockBuilding _building;

    public void UpdateInfo(PELNEZAUnlockBuilding building)
    {
        _building = building;
        
        SetTitles(_building.LocalName, building.InfoText());
        SetIslandSprite(building);
        SetButtons(building);
    }

    public void OnBuyWithCashClicked()
    {
        // Clicks that arrive after the popup has closed are ignored. The cast expects the popup's
        // state to be an UnlockBuildingPopupState.
        if (!PopupState.Closed)
        { 
            ((UnlockBuildingPopupState) State).BuyWithCash();
        }
    }

    public void OnBuyWithGoldClicked()
    {
        if (!PopupState.Closed)
        {
            ((UnlockBuildingPopupState) State).BuyWithGold();
        }
    }

    void SetTitles(ILocalizedString title, ILocalizedString subtitle)
    {
        _titleLabel.LocalizedString = title;
        _subtitleLabel.LocalizedString = subtitle;
    }
    
    void SetIslandSprite(PELNEZAUnlockBuilding building)
    {
        // When the icon collection is unavailable, an error is logged and the image keeps its
        // previous sprite.
        if (!IslandIconAssetCollection.IsAvailable)
        {
            Debug.LogError("The asset collection isn't available.");
            return;
        }

        _islandImage.sprite = IslandIconAssetCollection.Instance.GetAsset(building.unlocksIsland);
    }
    
    void SetButtons(PELNEZAUnlockBuilding building)
    {
        bool notActivated = !building.Activated;
        // An activated building hides all buy buttons and leaves the cost labels as they were.
        _buyButtonsRoot.SetActive(notActivated);
        
        if (notActivated)
        {
            // The gold price comes from the immediate-upgrade cost and the cash price from the
            // regular upgrade cost. The time is built from UpgradeTime as seconds.
            _goldCost.LocalizedString = Localization.Integer(building.UpgradeImmediatelyCost.GetValue("Gold"));
            _cashCost.LocalizedString = Localization.Integer(building.UpgradeCost.GetValue("Cash"));
            _craneCostText.LocalizedString = Localization.Integer(building.upgradeCranes);
            _timeCostText.LocalizedString = Localization.TimeSpan(System.TimeSpan.FromSeconds(building.UpgradeTime), true);
            _goldButtonLabel.LocalizedString = Localization.Key("instant");
        }
    }
}
