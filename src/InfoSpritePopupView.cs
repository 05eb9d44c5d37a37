using UnityEngine;
using UnityEngine.UI;

public class InfoSpritePopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private Text _title;
    [SerializeField] private Text _bodytext;
    [SerializeField] private Image _icon;
    #pragma warning restore 0649

    /// <summary>
    /// Shows the icon when one is given, else the sprite of that name.
    /// </summary>
    public void UpdateInfo(string nguiSpriteName, Sprite icon, string title, string bodytext)
    {
        _title.text = title;
        _bodytext.text = bodytext;
        _icon.sprite = icon != null ? icon : new Sprite { name = nguiSpriteName };
    }
}
