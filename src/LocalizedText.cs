/*
 * Writes the translation of its localized string into the Text on the same object. This happens
 * whenever the string is set, when the object is enabled, and when the culture changes while it is
 * enabled.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a localized string in the Text beside it, and shows it again when the culture changes.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    private ILocalizedString _localizedString = Localization.EmptyLocalizedString;
    private Text _text;

    public ILocalizedString LocalizedString
    {
        get { return _localizedString; }
        set
        {
            // A null value is read as the empty localized string, so Refresh always has something
            // to translate.
            _localizedString = value ?? Localization.EmptyLocalizedString;
            Refresh();
        }
    }

    public Text TextField
    {
        // Looked up once and cached on first use.
        get { return _text != null ? _text : (_text = GetComponent<Text>()); }
    }

    private void OnEnable()
    {
        Localization.CultureChangedEvent += OnCultureChanged;
        // Refreshes on enable, since culture changes made while disabled are not received.
        Refresh();
    }

    private void OnDisable()
    {
        // Unsubscribing keeps the static event from calling disabled or destroyed components.
        Localization.CultureChangedEvent -= OnCultureChanged;
    }

    private void OnCultureChanged(Localization.Culture culture)
    {
        Refresh();
    }

    private void Refresh()
    {
        TextField.text = _localizedString.Translate();
    }
}
