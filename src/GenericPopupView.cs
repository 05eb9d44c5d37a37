/*
 * Fills a generic popup from strings that are already localized: a title, a body, optional green
 * and red lines and an optional icon, with a close button only when dismissing is allowed.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

public class GenericPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _title;
    [SerializeField] private LocalizedText _bodytext;
    [SerializeField] private LocalizedText _greentext;
    [SerializeField] private LocalizedText _redtext;
    [SerializeField] private Image _icon;
    [SerializeField] private GameObject _closeButton;
    #pragma warning restore 0649

    /// <summary>
    /// Whether the "X" or a tap outside closes the popup.
    /// </summary>
    public bool Dismissable { get; private set; }

    /// <summary>
    /// A null green or red text, or a null icon, hides that element; every call sets the visibility
    /// of all three again, so an element left over from an earlier fill follows the new arguments.
    /// </summary>
    public void UpdateInfo(ILocalizedString title, ILocalizedString bodytext, ILocalizedString greentext, ILocalizedString redtext,
        Sprite icon, bool dismissable)
    {
        _title.LocalizedString = title;
        _bodytext.LocalizedString = bodytext;
        _greentext.LocalizedString = greentext;
        _greentext.gameObject.SetActive(greentext != null);
        _redtext.LocalizedString = redtext;
        _redtext.gameObject.SetActive(redtext != null);
        _icon.sprite = icon;
        _icon.gameObject.SetActive(icon != null);
        // Dismissable is kept for the popup's own handling, and the close button is shown to match
        // it.
        Dismissable = dismissable;
        _closeButton.SetActive(dismissable);
    }
}
