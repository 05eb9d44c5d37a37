/*
 * Fills the language popup with one item per culture, each cloned from a template prefab under a
 * container.
 */
using PELNEZA.Translation;
using UnityEngine;

public class LanguagePopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LanguageItem _languageItemPrefab;
    [SerializeField] private Transform _languageItems;
    #pragma warning restore 0649

    public void UpdateView(LanguagePopupState state, Localization.Culture[] cultures)
    {
        // The template is kept inactive so it never shows as a choice itself; each clone is turned
        // on before Initialize.
        _languageItemPrefab.gameObject.SetActive(false);
        foreach (var culture in cultures)
        {
            var item = Instantiate(_languageItemPrefab, _languageItems);
            item.gameObject.SetActive(true);
            item.Initialize(state, culture);
        }
    }
}
