/*
 * Runs a gifts popup that shows the player's friend code and redeems codes through the web
 * service. On Enter it shows the stored user key, or else shows an empty code, hooks UpdateView to
 * the web service's pull completion and forces a pull; Leave unhooks it. Redeeming trims the input
 * and starts a coroutine that locks the controls and shows a spinner, waits for the web request,
 * turns the reply into an error popup or a currency reward, then unlocks.
 */
using System.Collections;
using UnityEngine;

public class GiftsPopupState : PopupBaseState
{
    private PELNEZAWebService _webService;

    public GiftsPopupState() : base() { }

    public override void Init()
    {
        base.Init();

        _webService = IXBERO.Core.SingletonMonobehaviour<PELNEZAWebService>.Instance;
    }

    public override void Enter(State oldState)
    {
        base.Enter(oldState);

        // A null or zero-length key counts as no key.
        if (_webService != null && _webService.UserKey != null && _webService.UserKey.Length > 0)
        {
            ((GiftsPopupView)View).SetFriendCode(_webService.UserKey);
        }
        else
        {
            ((GiftsPopupView)View).SetFriendCode(string.Empty);

            if (_webService != null)
            {
                // The handler is added on each Enter that finds no key and removed on Leave.
                _webService.PullRequestCompleted += UpdateView;
                _webService.ForcePullRequest();
            }
        }
    }

    public override void Leave(State newState)
    {
        base.Leave(newState);

        if (_webService != null)
        {
            _webService.PullRequestCompleted -= UpdateView;
        }
    }

    public void OpenFacebook()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudioGames/");
    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/ExampleStudioGames");
    }

    public void RedeemCode(string code)
    {
        if (_webService == null)
        {
            Debug.LogWarning("Cannot redeem code: null web service");
            return;
        }

        // Surrounding whitespace is stripped, so "  AB12 " is sent as "AB12" and an input of only
        // spaces starts no request.
        code = code.Trim();

        if (code.Length > 0)
        {
            StartCoroutine(RedeemRoutine(code));
        }
    }

    /// <summary>
    /// Called when a forced pull completes; it leaves the empty code in place if the key is still
    /// missing after the pull.
    /// </summary>
    private void UpdateView()
    {
        if (_webService != null && _webService.UserKey != null && _webService.UserKey.Length > 0)
        {
            ((GiftsPopupView)View).SetFriendCode(_webService.UserKey);
        }
    }

    private void DisableInput()
    {
        // The spinner request is keyed by this state, so the pop in EnableInput must follow every
        // push to keep the spinner from staying up.
        LanvoRix.Singleton<SpinnerManager>.Instance.PushSpinnerRequest(this);
        ((GiftsPopupView)View).RedeemField.enabled = false;
        ((GiftsPopupView)View).RedeemButton.enabled = false;
        ((GiftsPopupView)View).OverlayImage.raycastTarget = false;
        ((GiftsPopupView)View).CloseButton.enabled = false;
    }

    private void EnableInput()
    {
        // _isInState is set by the base state; the controls are re-enabled only while this state
        // is active, but the spinner is popped in either case.
        if (_isInState)
        {
            ((GiftsPopupView)View).RedeemField.enabled = true;
            ((GiftsPopupView)View).RedeemButton.enabled = true;
            ((GiftsPopupView)View).OverlayImage.raycastTarget = true;
            ((GiftsPopupView)View).CloseButton.enabled = true;
        }

        LanvoRix.Singleton<SpinnerManager>.Instance.PopSpinnerRequest(this);
    }

    private void ShowErrorPopup(PELNEZA.Translation.ILocalizedString text)
    {
        const bool canBeClosed = true;
        const bool isClosable = false;
        IXBERO.Core.SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetOkPopup(PELNEZA.Translation.Localization.Key("error"), text, null, null, canBeClosed, isClosable));
    }

    private void CloseWithRewardPopup(LanvoRix.Currencies reward)
    {
        ClosePopup(delegate
        {
            IXBERO.Core.SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new ReceiveRewardPopupRequest(reward));
        });
    }

    /// <summary>
    /// Input stays locked from the request start until the reply is handled, and EnableInput runs
    /// on every path once the request yields back.
    /// </summary>
    private IEnumerator RedeemRoutine(string code)
    {
        DisableInput();

        WWW request = _webService.RedeemCode(code);
        yield return request;

        // A transport error shows one generic localized error, whatever the server's reply body
        // holds.
        if (request.error != null && request.error.Length > 0)
        {
            Debug.LogError("Redeem code error: " + request.error);

            ShowErrorPopup(PELNEZA.Translation.Localization.Key("social_code_error"));
        }
        else
        {
            var responseText = request.text;

            // Fixed reply strings select a specific localized error; any other reply is treated as
            // a currency payload.
            switch (responseText)
            {
                case "FRIENDCODE_ALREADY_USED":
                    ShowErrorPopup(PELNEZA.Translation.Localization.Key("social_code_already_used_friendcode"));
                    break;

                case "FRIENDCODE_LIMIT_REACHED":
                    ShowErrorPopup(PELNEZA.Translation.Localization.Key("social_code_maximum_reached"));
                    break;

                case "GIFTCODE_ALREADY_USED":
                    ShowErrorPopup(PELNEZA.Translation.Localization.Key("social_code_already_used_giftcode"));
                    break;

                case "GIFTCODE_EXPIRED":
                    ShowErrorPopup(PELNEZA.Translation.Localization.Key("social_code_expired"));
                    break;

                case "UNKNOWN_CODE":
                    ShowErrorPopup(PELNEZA.Translation.Localization.Key("social_code_unknown"));
                    break;

                default:
                    int versionNumber;
                    // The version number from parsing is not used here.
                    LanvoRix.Currencies codeReward = PELNEZAWebService.ParseCurrencies(responseText, out versionNumber);
                    // A reply with no currencies is only logged, so the popup stays open with no
                    // message shown.
                    if (codeReward.IsEmpty())
                    {
                        Debug.LogError("Result did not have currencies: '" + responseText + "'");
                    }
                    else
                    {
                        PELNEZAGameState gameState = IXBERO.Core.SingletonMonobehaviour<PELNEZAGameState>.Instance;
                        // Currencies are credited before the analytics event and before the popup
                        // closes; the reward popup is requested only after the close completes.
                        gameState.EarnCurrencies(codeReward, null);
                        PELNEZA.Analytics.LogEvent("giftcode_redeemed");
                        CloseWithRewardPopup(codeReward);
                    }
                    break;
            }
        }

        EnableInput();
    }
}
