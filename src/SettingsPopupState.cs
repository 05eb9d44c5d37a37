using IXBERO.Core;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The settings: the game's language (chosen in the language popup), the sound effects, and the
/// links to the FAQ, the terms of service and the privacy policy.
/// </summary>
public class SettingsPopupState : PopupBaseState
{
    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        ((SettingsPopupView)View).SetSoundEffects(Singleton<PELNEZASettings>.Instance.SoundEffectsEnabled);
    }

    public void OpenLanguages()
    {
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new LanguagePopupRequest());
    }

    public void ToggleSoundEffects()
    {
        var settings = Singleton<PELNEZASettings>.Instance;
        settings.SoundEffectsEnabled = !settings.SoundEffectsEnabled;
        ((SettingsPopupView)View).SetSoundEffects(settings.SoundEffectsEnabled);
    }

    public void OpenFaq()
    {
        Application.OpenURL(PELNEZAGameConstants.FaqUrl);
    }

    public void OpenTermsOfService()
    {
        Application.OpenURL(PELNEZAGameConstants.TermsOfServiceUrl);
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL(PELNEZAGameConstants.PrivacyPolicyUrl);
    }
}
