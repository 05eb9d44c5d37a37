/*
 * Settings popup view. It shows the sound-effects setting by switching between an on object and an
 * off object, and hands every button click to SettingsPopupState, which decides what happens.
 */
using UnityEngine;

public class SettingsPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private GameObject _soundEffectsOn;
    [SerializeField] private GameObject _soundEffectsOff;
    #pragma warning restore 0649

    private SettingsPopupState SettingsState
    {
        get { return (SettingsPopupState)State; }
    }

    public void SetSoundEffects(bool enabled)
    {
        // For either value, exactly one of the two objects is active.
        _soundEffectsOn.SetActive(enabled);
        _soundEffectsOff.SetActive(!enabled);
    }

    public void OnLanguageClicked()
    {
        SettingsState.OpenLanguages();
    }

    /// <summary>
    /// The click only asks the state to toggle. The on and off objects change only when
    /// SetSoundEffects is called.
    /// </summary>
    public void OnSoundEffectsClicked()
    {
        SettingsState.ToggleSoundEffects();
    }

    public void OnFaqClicked()
    {
        SettingsState.OpenFaq();
    }

    public void OnTermsOfServiceClicked()
    {
        SettingsState.OpenTermsOfService();
    }

    public void OnPrivacyPolicyClicked()
    {
        SettingsState.OpenPrivacyPolicy();
    }
}
