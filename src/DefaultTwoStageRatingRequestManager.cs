/*
 * Turns the base class's single yes-or-no rating question into a chain of up to two popups.
 * ShowRatingRequestPopup wraps the answer callback into two parameterless actions, and
 * ShowLikeGamePopup asks whether the player enjoys the game, then branches either to
 * RequestRatingPopup or to ShowFeedbackPopup. Each of the three popup methods logs an analytics
 * screen view and then hands localized text to the abstract ShowPopup, which a subclass implements
 * to draw the popup. The text comes from the overridable key properties, filled in with the game
 * title or the feedback address.
 */
using UnityEngine;
using LanvoRix;
using System;
using IXBERO.Core;
using PELNEZA;
using PELNEZA.Translation;
using PELNEZAEnums;

/// <summary>
/// Opens up a popup asking user if they like the game first.
/// If yes, requests a rating, otherwise presents a contact email to provide feedback directly.
/// </summary>
public abstract class DefaultTwoStageRatingRequestManager : RatingRequestManager
{
    /// <summary>
    /// Only the game title is kept here, for insertion into the first two popups' descriptions;
    /// everything else goes to the base constructor.
    /// </summary>
    protected DefaultTwoStageRatingRequestManager(MonoBehaviour anyMonobehaviour, INativeBindings nativeBindings, string appID, int buildVersion, string gameTitle) : base(anyMonobehaviour, nativeBindings, appID, buildVersion)
    {
        _gameTitle = gameTitle;
    }

    string _gameTitle;

    /// <summary>
    /// This and the following key properties return localization keys, not display text; the popup
    /// methods resolve them with Localization.Key, so a subclass changes wording by overriding a
    /// getter.
    /// </summary>
    protected virtual string AppreciateFeedbackKey {
        get
        {
            return "rating_appreciate_your_feedback";
        }
    }
    
    protected virtual string DoLikePlayingKey {
        get 
        {
            return "rating_do_like_playing";
        }
    }
    
    protected virtual string YesKey 
    {
        get 
        {
            return "rating_yes";
        }
    }
    
    protected virtual string NotReallyKey 
    {
        get
        {
            return "rating_not_really";
        }
    }
    
    protected virtual string SorryToHearKey
    {
        get
        {
            return "rating_sorry_to_hear";
        }
    }
    
    protected virtual string DescriptionKey
    {
        get
        {
            return "rating_rate_game_description";
        }
    }
    
    protected virtual string FeedbackAtKey
    {
        get
        {
            return "rating_feedback_at";
        }
    }
    
    protected virtual string WillDoKey
    {
        get
        {
            return "rating_will_do";
        }
    }
    
    protected virtual string YeahSureKey
    {
        get
        {
            return "rating_yeah_sure";
        }
    }
    
    protected virtual string ThanksKey
    {
        get
        {
            return "thank_you";
        }
    }
    
    protected virtual string NoThanksKey
    {
        get
        {
            return "no_thanks";
        }
    }
    
    /// <summary>
    /// Inserted with Localization.Literal, so the address is shown as is inside the FeedbackAtKey
    /// text rather than being translated.
    /// </summary>
    protected virtual string FeedbackEmail
    {
        get
        {
            return "feedback@gamestudio.example";
        }
    }
    
    /// <summary>
    /// Answering yes to the first popup reports nothing yet; only the second popup's choice reaches
    /// answerCallback, while declining or dismissing the first popup reports false.
    /// </summary>
    protected override void ShowRatingRequestPopup(Action<bool> answerCallback)
    {
        Action positiveCallback = () => {answerCallback(true);};
        Action negativeCallback = () => {answerCallback(false);};
        
        ShowLikeGamePopup(positiveCallback, negativeCallback);
    }
    
    protected virtual void ShowLikeGamePopup(Action positiveCallback, Action negativeCallback)
    {
        Analytics.ScreenView("rating_like_game");
        
        // The "not really" action reports false before opening the feedback popup, so the caller
        // already has its answer while that popup is still showing; dismissing reports false and
        // shows no feedback popup.
        ShowPopup(
            Localization.Key(AppreciateFeedbackKey),
            Localization.Format(Localization.Key(DoLikePlayingKey), Localization.Literal(_gameTitle)),
            Localization.Key(YesKey),
            Localization.Key(NotReallyKey),
            SingletonMonobehaviour<UISpriteAssetCollection>.Instance.GetAsset(UISpriteType.GameIcon),
            () => {RequestRatingPopup(positiveCallback, negativeCallback);},
            () => {negativeCallback();ShowFeedbackPopup();},
            negativeCallback);
        
    }
    
    protected virtual void RequestRatingPopup(Action positiveCallback, Action negativeCallback)
    {
        Analytics.ScreenView("rating_request");
        
        // Dismissing counts as declining, since both the no button and the dismiss action are
        // negativeCallback.
        ShowPopup(
            Localization.Key(ThanksKey),
            Localization.Format(Localization.Key(DescriptionKey), Localization.Literal(_gameTitle)),
            Localization.Key(YeahSureKey),
            Localization.Key(NoThanksKey),
            SingletonMonobehaviour<UISpriteAssetCollection>.Instance.GetAsset(UISpriteType.FiveStarIcon),
            positiveCallback,
            negativeCallback,
            negativeCallback);        
    }

    protected virtual void ShowFeedbackPopup()
    {
        Analytics.ScreenView("rating_feedback");
        
        // All three actions are null because this popup only informs, and the rating answer was
        // already reported before it opened.
        ShowPopup(
            Localization.Key(SorryToHearKey),
            Localization.Format(Localization.Key(FeedbackAtKey), Localization.Literal(FeedbackEmail)),
            Localization.Key(WillDoKey),
            Localization.Key(NoThanksKey),
            SingletonMonobehaviour<UISpriteAssetCollection>.Instance.GetAsset(UISpriteType.GameIcon),
            null,
            null,
            null);
            
    }

    /// <summary>
    /// Button and dismiss actions may be null, as ShowFeedbackPopup passes. None of the callers
    /// here set dismissable, so it stays true.
    /// </summary>
    protected abstract void ShowPopup(ILocalizedString title, ILocalizedString description, ILocalizedString yesButtonText, ILocalizedString noButtonText,Sprite popupIcon, Action yesButtonAction, Action noButtonAction,Action dissmissAction,bool dismissable = true);
}
