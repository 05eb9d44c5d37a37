/*
 * Renders the festival video reward popup: a subtitle, the reward name, icons and amount, and a
 * multiplier section with the multiplied amount. Button clicks are forwarded to
 * FestivalVideoRewardPopupState, which calls UpdateView whenever the reward or video availability
 * may have changed.
 */
using PELNEZA;
using PELNEZAFestivalSystem;
using IXBERO.Core;
using SparkLinq;
using Tweening;
using UnityEngine;
using UnityEngine.UI;
using Loc = PELNEZA.Translation.Localization;

public class FestivalVideoRewardPopupView : PopupBaseView
{
    #region Inspector variables

    [SerializeField]
    private LocalizedText _subTitleLabel = null;

    [SerializeField]
    private LocalizedText _rewardNameLabel = null;

    [SerializeField]
    private LocalizedText _rewardAmountLabel = null;

    [SerializeField]
    private GameObject _rewardIconBack = null;

    [SerializeField]
    private GameObject _multiplyRewardContainer = null;

    [SerializeField]
    private LocalizedText _multiplyRewardMultiplierLabel = null;

    [SerializeField]
    private Image[] _currencyIcons = null;

    [SerializeField]
    private LocalizedText _multiplyRewardAmountLabel = null;

    [SerializeField]
    private Tweener _multiplyRewardTweener = null;
    #endregion

    #region Interface

    /// <summary>
    /// The multiplier section and the "watch video" subtitle appear only when the reward can be
    /// multiplied and a video is available. The icon backing shows only when the reward cannot be
    /// multiplied. Every icon in _currencyIcons gets the same sprite.
    /// </summary>
    public void UpdateView(FestivalCurrency reward, bool canMultiplyReward, float multiplier, bool videoAvailable)
    {
        if (canMultiplyReward && videoAvailable)
        {
            _subTitleLabel.LocalizedString = Loc.Key("collect_reward_or_watch_video_to_multiply");
        }
        else
        {
            _subTitleLabel.LocalizedString = Loc.Key("collect_your_reward");
        }

        var rewardIcon = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance.GetAsset(reward);
        _rewardNameLabel.LocalizedString = Loc.Key(reward.FestivalCurrencyType.ToLocalizationKey());
        _currencyIcons.ForEach(x => x.sprite = rewardIcon);
        _rewardIconBack.SetActive(!canMultiplyReward);

        _rewardAmountLabel.LocalizedString = Loc.Integer(reward.Amount);
        _multiplyRewardMultiplierLabel.LocalizedString = Loc.Format(Loc.Key("Xtimes"), 
            Loc.Float(multiplier, 1, false));
        // The multiplied amount is computed on every update, even while its container is hidden.
        _multiplyRewardAmountLabel.LocalizedString = Loc.Integer((reward * multiplier).Amount);
        _multiplyRewardContainer.SetActive(canMultiplyReward && videoAvailable);

        // The tweener is only touched when its playing state differs from video availability, so
        // repeated updates don't restart it. It follows availability alone, not canMultiplyReward.
        if (_multiplyRewardTweener.IsPlaying != videoAvailable)
        {
            if (videoAvailable)
            {
                _multiplyRewardTweener.Play();
            }
            else
            {
                _multiplyRewardTweener.StopAndReset(false);
            }
        }
    }
    #endregion

    #region UI Callback

    /// <summary>
    /// Left empty, so clicking the black overlay does not close this popup.
    /// </summary>
    public override void OnBlackOverlayClicked()
    {
    }

    public void OnCollectVideoRewardClicked()
    {
        ((FestivalVideoRewardPopupState)PopupState).CollectVideoReward();
    }

    public void OnWatchVideoClicked()
    {
        ((FestivalVideoRewardPopupState)PopupState).ShowVideoAd();
    }
    #endregion
}
