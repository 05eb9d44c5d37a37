/*
 * Shows the end-of-festival reward popup. Init fills the labels and the building image, creates
 * one stock item per wallet currency and picks the success or failure badge. Open resets every
 * tweener, plays the begin tween and registers the view as a critical process; Close unregisters
 * it. From there, each tween's FinishedPlaying event starts the next step: the begin tween, then
 * one star tween per earned star, then the giftbox open or hint tween, then the end tween. The end
 * tween starts the cash count-up and the stock item tweens.
 */
using System.Collections.Generic;
using PELNEZA.Extensions;
using IXBERO.Core;
using Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FestivalRewardPopupView : PopupBaseView
{
    #region Inspector variables

    [SerializeField]
    private Image _success;

    [SerializeField]
    private Image _failure;

    [SerializeField]
    private GameObject _animationOverlay;

    [SerializeField]
    private TweenHelper _cashRewardLabel;

    [SerializeField]
    private PELNEZA.CurrencyAnimationSource
        _cashAnimationSource;

    [SerializeField]
    private LocalizedText _buildingRewardLabel;

    [SerializeField]
    private Image _buildingRewardImage;

    [SerializeField]
    private LocalizedText _characterNameLabel;

    [SerializeField]
    private LocalizedText _characterMessageText;

    [SerializeField]
    private Transform _stockLeftContainer;

    [SerializeField]
    private StockLeftCurrencyItem _stockLeftPrefab;

    [SerializeField]
    private Tweener _beginTween;

    [SerializeField]
    private Tweener _endTween;

    [SerializeField]
    private Tweener[] _starTweens;

    [SerializeField]
    private Tweener _giftboxStump;

    [SerializeField]
    private Tweener _giftboxOpen;

    [SerializeField]
    private Tweener _giftboxHint;

    #endregion

    #region Local variables

    /// <summary>
    /// Number of star tweens to play. Init sets it, and PlayNextStarTween caps it by the length of
    /// _starTweens.
    /// </summary>
    private int _starsEarned = 0;
    /// <summary>
    /// Index of the next star tween to play. It is reset to 0 each time the begin tween finishes.
    /// </summary>
    private int _animatingStarIndex = 0;

    /// <summary>
    /// The "Cash" value of this reward is what the cash label counts up to.
    /// </summary>
    private LanvoRix.Currencies _walletReward;

    /// <summary>
    /// Stock items keyed by currency name. They are kept between UpdateWalletCurrencies calls so
    /// that existing items are reused instead of recreated.
    /// </summary>
    private Dictionary<string, StockLeftCurrencyItem> _stockItems = new Dictionary<string, StockLeftCurrencyItem>();

    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// These four handlers stay subscribed until OnDestroy. Star tweens are instead subscribed one
    /// at a time in PlayNextStarTween.
    /// </summary>
    void Start()
    {
        _beginTween.FinishedPlaying += OnBeginTweenFinished;
        _giftboxOpen.FinishedPlaying += OnGiftboxOpenFinished;
        _giftboxHint.FinishedPlaying += OnGiftboxHintFinished;
        _endTween.FinishedPlaying += OnEndTweenFinished;
    }

    void OnDestroy()
    {
        _beginTween.FinishedPlaying -= OnBeginTweenFinished;
        _giftboxOpen.FinishedPlaying -= OnGiftboxOpenFinished;
        _giftboxHint.FinishedPlaying -= OnGiftboxHintFinished;
        _endTween.FinishedPlaying -= OnEndTweenFinished;
    }

    #endregion

    #region Interface

    public void Init(
        PELNEZAFestivalSystem.FestivalWallet wallet,
        PELNEZAFestivalSystem.FestivalProperties props,
        LanvoRix.Currencies walletReward, 
        object walletRewardEarnSource,
        int numberOfStars,
        bool isFestivalSuccess)
    {
        _walletReward = walletReward;
        _starsEarned = numberOfStars;

        // The cash label starts from zero here. It only counts up to the reward in
        // OnEndTweenFinished or UpdateCashReward.
        _cashRewardLabel.TweenTo(0,0,0);
        _cashAnimationSource.Init(walletRewardEarnSource);

        // This is null when no building on the current island has that CachedName. In that case
        // the building label and image keep their previous content.
        PELNEZABuilding building = FindBuildingByName(props.SuccessRewardBuildingName);

        _characterNameLabel.LocalizedString = SingletonMonobehaviour<PELNEZAFestivalSystem.FestivalCharacterAssetCollection>
            .Instance.GetAsset(PELNEZAFestivalSystem.FestivalCharacterType.FestivalManager).ColoredCharacterNameWithColonSpace;

        // The success text is the formatted success line for this festival, a blank line, then the
        // rare-building line. The failure text is the didn't-deliver line, a blank line, then the
        // refund line formatted with the festival name and the lowercased "cash" key.
        if (isFestivalSuccess)
        {
            if (building != null)
                _buildingRewardLabel.LocalizedString = PELNEZA.Translation.Localization.Key(building.stringReference);
            _characterMessageText.LocalizedString =
                PELNEZA.Translation.Localization.Concat(
                    PELNEZA.Translation.Localization.Format(PELNEZA.Translation.Localization.Key("festival_success"), PELNEZA.Translation.Localization.Key(props.StringReference)),
                    PELNEZA.Translation.Localization.LiteralDoubleNewLineString,
                    PELNEZA.Translation.Localization.Key("earned_rare_building"));
        }
        else
        {
            _characterMessageText.LocalizedString =
                PELNEZA.Translation.Localization.Concat(
                    PELNEZA.Translation.Localization.Key("didnt_deliver"),
                    PELNEZA.Translation.Localization.LiteralDoubleNewLineString,
                    PELNEZA.Translation.Localization.Format(
                        PELNEZA.Translation.Localization.Key("convert_refund"),
                        PELNEZA.Translation.Localization.Key(props.StringReference),
                        PELNEZA.Translation.Localization.Key("Cash".ToLower())));
        }



        if (building != null)
            _buildingRewardImage.sprite = building.tile.spriteRenderer.sprite;

        // The enabled state of _success is read again in PlayNextStarTween to choose between
        // opening the giftbox and showing the hint.
        _success.enabled = isFestivalSuccess;
        _failure.enabled = !isFestivalSuccess;

        UpdateWalletCurrencies(wallet.Balance);
    }

    /// <summary>
    /// Stores the new reward and starts the cash label tween right away, without waiting for the
    /// end tween.
    /// </summary>
    public void UpdateCashReward(LanvoRix.Currencies walletReward)
    {
        _walletReward = walletReward;
        _cashRewardLabel.TweenTo(0, _walletReward.GetValue("Cash"));
    }

    /// <summary>
    /// Every tweener is reset before the begin tween plays, so reopening the popup runs the whole
    /// sequence again from the start.
    /// </summary>
    public override void Open()
    {
        base.Open();
        _beginTween.Reset();
        _endTween.Reset();
        _giftboxOpen.Reset();
        _giftboxStump.Reset();
        _giftboxHint.Reset();
        for (int i = 0; i < _starTweens.Length; i++)
        {
            _starTweens[i].Reset();
        }

        _beginTween.Play();
        PELNEZASessionRestarter.Instance.RegisterCriticalProcess(this);
    }

    /// <summary>
    /// Deinitialises the cash animation source and undoes the critical-process registration made in
    /// Open before closing.
    /// </summary>
    public override void Close()
    {
        _cashAnimationSource.Deinit();
        PELNEZASessionRestarter.Instance.UnregisterCriticalProcess(this);
        base.Close();
    }

    #endregion

    #region UI Events

    /// <summary>
    /// Left empty, so clicking the black overlay does not close this popup.
    /// </summary>
    public override void OnBlackOverlayClicked()
    {
    }

    /// <summary>
    /// Only hides the overlay object; the tweens keep running.
    /// </summary>
    public void OnAnimationOverlayClicked()
    {
        _animationOverlay.SetActive(false);
    }

    public void OnContinueClicked()
    {
        ((FestivalRewardPopupState)PopupState).OnClaimReward();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Matches the stock items to the wallet. An item whose currency name is still in the wallet
    /// moves to the new dictionary and is reinitialised. A new name gets a prefab instance under
    /// _stockLeftContainer. Whatever remains in the old dictionary is destroyed. Example: old items
    /// {A, B} and wallet {B, C} give B reused, C created and A destroyed.
    /// </summary>
    private void UpdateWalletCurrencies(PELNEZAFestivalSystem.FestivalCurrencies walletCurrencies)
    {
        var currentStockDict = new Dictionary<string, StockLeftCurrencyItem>();
        for (int i = 0, count = walletCurrencies.KeyCount; i < count; i++)
        {
            var walletCurrency = walletCurrencies.GetCurrency(i);
            if (_stockItems.ContainsKey(walletCurrency.Name))
            {
                currentStockDict[walletCurrency.Name] = _stockItems[walletCurrency.Name];
                // Removing the reused item here leaves only stale items in _stockItems for the
                // destroy loop below.
                _stockItems.Remove(walletCurrency.Name);

                currentStockDict[walletCurrency.Name].Init(walletCurrency);
            }
            else
            {
                currentStockDict[walletCurrency.Name] = _stockLeftPrefab.InstantiatePrefab(_stockLeftContainer);
                currentStockDict[walletCurrency.Name].Init(walletCurrency);
            }
        }

        foreach (var item in _stockItems.Values)
        {
            Destroy(item.gameObject);
        }

        _stockItems = currentStockDict;
    }

    /// <summary>
    /// Linear scan over the current island's buildings that returns the first one whose CachedName
    /// matches, or null.
    /// </summary>
    private PELNEZABuilding FindBuildingByName(string buildingName)
    {
        var buildings = CityIsland.Current.Buildings;
        for (int i = 0, count = buildings.Length; i < count; i++)
        {
            var building = buildings[i];
            if (building.CachedName == buildingName)
            {
                return building;
            }
        }

        return null;
    }

    #endregion

    #region Animation Callbacks

    /// <summary>
    /// Passing null starts the star chain without playing the giftbox stump.
    /// </summary>
    private void OnBeginTweenFinished(Tweener tweener)
    {
        _animatingStarIndex = 0;
        PlayNextStarTween(null);
    }

    /// <summary>
    /// Called once with null to start, then again as the FinishedPlaying handler of each star
    /// tween. A finished star unsubscribes itself and plays the stump. Example: 2 stars earned and
    /// 3 star tweens play star 0, star 1, then the giftbox tween. With 0 stars it goes straight to
    /// the giftbox tween.
    /// </summary>
    private void PlayNextStarTween(Tweener tweener)
    {
        if (tweener != null)
        {
            // Unsubscribing keeps a replayed star tween from calling this handler twice on a later
            // Open.
            tweener.FinishedPlaying -= PlayNextStarTween;
            _giftboxStump.Play();
        }

        if(_animatingStarIndex < _starsEarned && _animatingStarIndex < _starTweens.Length)
        {
            Tweener starTween = _starTweens[_animatingStarIndex];
            starTween.FinishedPlaying += PlayNextStarTween;
            starTween.Play();
            _animatingStarIndex++;
        } 
        else
        {
            if(_success.enabled)
            {
                _giftboxOpen.Play();
            }
            else
            {
                _giftboxHint.Play();
            }
        }
    }

    private void OnGiftboxOpenFinished(Tweener tweener)
    {
        _endTween.Play();
    }

    private void OnGiftboxHintFinished(Tweener tweener)
    {
        _endTween.Play();
    }

    /// <summary>
    /// The final step of the chain. It starts the cash count-up and the tween of every stock item.
    /// </summary>
    private void OnEndTweenFinished(Tweener tweener)
    {
        _cashRewardLabel.TweenTo(0, _walletReward.GetValue("Cash"));
        foreach (var stockLeftItem in _stockItems.Values)
        {
            stockLeftItem.StartTweening();
        }
    }

    #endregion
}
