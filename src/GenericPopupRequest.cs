using System;
using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// A popup with a title, a text, an icon and up to two buttons: green and red. A button without
/// a text is not shown.
/// </summary>
public class GenericPopupRequest : PopupRequest
{
    public GenericPopupRequest(ILocalizedString title, ILocalizedString bodytext, ILocalizedString greentext, ILocalizedString redtext,
        Sprite icon, Action greenAction, Action redAction, Action closeAction, bool dismissable, bool enqueue)
        : base(typeof(GenericPopupState), enqueue)
    {
        Title = title;
        Bodytext = bodytext;
        Greentext = greentext;
        Redtext = redtext;
        Icon = icon;
        GreenAction = greenAction;
        RedAction = redAction;
        CloseAction = closeAction;
        Dismissable = dismissable;
    }

    public ILocalizedString Title { get; private set; }
    public ILocalizedString Bodytext { get; private set; }
    public ILocalizedString Greentext { get; private set; }
    public ILocalizedString Redtext { get; private set; }
    public Sprite Icon { get; private set; }
    public Action GreenAction { get; private set; }
    public Action RedAction { get; private set; }
    public Action CloseAction { get; private set; }
    public bool Dismissable { get; private set; }

    /// <summary>
    /// One OK button, which runs okAction.
    /// </summary>
    public static GenericPopupRequest GetOkPopup(ILocalizedString title, ILocalizedString bodytext, Sprite icon, Action okAction,
        bool dismissable, bool enqueue)
    {
        return new GenericPopupRequest(title, bodytext, Localization.Key("ok"), null, icon, okAction, null, null, dismissable, enqueue);
    }

    /// <summary>
    /// An OK button, which runs okAction, and a Cancel button, which runs cancelAction.
    /// </summary>
    public static GenericPopupRequest GetOkCancelPopup(ILocalizedString title, ILocalizedString bodytext, Sprite icon, Action okAction,
        Action cancelAction, bool dismissable, bool enqueue)
    {
        return new GenericPopupRequest(title, bodytext, Localization.Key("ok"), Localization.Key("cancel"), icon, okAction, cancelAction, null,
            dismissable, enqueue);
    }

    /// <summary>
    /// A notice with one OK button, not queued.
    /// </summary>
    public static GenericPopupRequest GetInfoPopup(ILocalizedString title, ILocalizedString bodytext)
    {
        return GetInfoPopup(title, bodytext, null, true);
    }

    /// <summary>
    /// A notice with an icon and one OK button, not queued.
    /// </summary>
    public static GenericPopupRequest GetInfoPopup(ILocalizedString title, ILocalizedString bodytext, Sprite icon, bool dismissable)
    {
        return GetOkPopup(title, bodytext, icon, null, dismissable, false);
    }
}
