/*
 * Defines a popup request that carries a FestivalVideoWatching, and the popup state that shows its
 * reward. The state lets the player collect the reward or watch a video ad to change it. It
 * subscribes to video availability changes on open. Deinit removes that subscription and clears
 * the reference on reopen, close and destroy. While an ad is showing, availability changes are
 * ignored; the ad callback refreshes the view on success and otherwise closes the popup.
 */
using PELNEZAFestivalSystem;
using UnityEngine;
using UnityEngine.UI;

public class FestivalVideoRewardPopupRequest : PopupRequest
{
    public FestivalVideoRewardPopupRequest(FestivalVideoWatching festivalVideoWatching)
        : base(typeof(FestivalVideoRewardPopupState), false)
    {
        FestivalVideoWatching = festivalVideoWatching;
    }

    public FestivalVideoWatching FestivalVideoWatching { get; private set; }
}
public class FestivalVideoRewardPopupState : PopupBaseState
{
    private FestivalVideoWatching _festivalVideoWatching;
    /// <summary>
    /// True from the moment an ad is requested until its callback runs, or until ShowVideoAd
    /// returns false.
    /// </summary>
    private bool _isShowingAd;

    #region Unity methods

    private void OnDestroy()
    {
        Deinit();
    }
    #endregion

    #region PopupBaseState overrides

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);

        // Clears any subscription from an earlier request before taking the new one, so the
        // handler is never attached twice.
        Deinit();
        _festivalVideoWatching = ((FestivalVideoRewardPopupRequest)request).FestivalVideoWatching;
        UpdateView();
        _festivalVideoWatching.VideoAvailabilityChangedEvent += OnVideoAvailabilityChanged;
    }

    public override void ClosePopup(System.Action callback, bool animate, bool synchronous)
    {
        Deinit();
        base.ClosePopup(callback, animate, synchronous);
    }
    #endregion

    #region UI Callback

    /// <summary>
    /// Does nothing once Deinit has cleared the reference.
    /// </summary>
    public void CollectVideoReward()
    {
        if (_festivalVideoWatching != null)
        {
            _festivalVideoWatching.CollectVideoReward();
            ClosePopup();
        }
    }

    public void ShowVideoAd()
    {
        if (_festivalVideoWatching != null)
        {
            _isShowingAd = true;
            // No video shown means no result to wait for.
            if (!_festivalVideoWatching.ShowVideoAd((success, clicked) =>
                {
                    // The reference is checked again because the popup may have been closed and
                    // deinitialised while the ad played. On failure the popup closes only if it is
                    // not already closed.
                    if(_festivalVideoWatching != null && success)
                    {
                        UpdateView();
                    }
                    else if(!Closed)
                    {
                        ClosePopup();
                    }

                    _isShowingAd = false;
                }))
            {
                _isShowingAd = false;
            }
        }
    }
    #endregion

    #region Private methods

    private void UpdateView()
    {
        ((FestivalVideoRewardPopupView)View).UpdateView(_festivalVideoWatching.VideoWatchReward, _festivalVideoWatching.CanMultiplyReward,
            _festivalVideoWatching.VideoRewardMultiplier, _festivalVideoWatching.CanShowVideoAd);
    }

    /// <summary>
    /// Skipped while an ad is showing, because the ad callback refreshes or closes the popup
    /// itself.
    /// </summary>
    private void OnVideoAvailabilityChanged()
    {
        if (!_isShowingAd)
        {
            UpdateView();
        }
    }

    /// <summary>
    /// Has no effect when no reference is held, so the calls from OpenPopup, ClosePopup and
    /// OnDestroy can overlap.
    /// </summary>
    private void Deinit()
    {
        if (_festivalVideoWatching != null)
        {
            _festivalVideoWatching.VideoAvailabilityChangedEvent -= OnVideoAvailabilityChanged;
            _festivalVideoWatching = null;
        }
    }
    #endregion
}
