/*
 * A clickable flag entry in a language popup. It remembers one culture and hands it back to the
 * popup state when clicked.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

public class LanguageItem : MonoBehaviour
{
    #pragma warning disable 0649
    #region Inspector

    [SerializeField]
    private Image _image;

    #endregion
    #pragma warning restore 0649

    private Localization.Culture _linkedCulture;
    private LanguagePopupState _languagePopupState;

    public void Initialize(LanguagePopupState popupState, Localization.Culture culture)
    {
        _languagePopupState = popupState;
        _linkedCulture = culture;
        // The flag is looked up by the culture's first name. Initialize must run before OnClicked.
        _image.sprite = FlagSpriteAssetCollection.Instance.GetAsset(culture.Names[0]);
    }

    public void OnClicked()
    {
        _languagePopupState.SelectLanguage(_linkedCulture);
    }
}
