using System;
using UnityEngine;

// A generic popup with sprite for informing the user.

public class InfoSpritePopupState : PopupBaseState
{
    private Action _closeAction;

    public InfoSpritePopupState()
    {
    }

    public void CloseButton()
    {
        // Close the popup and run the close action.
        ClosePopup(_closeAction);
    }

    /// <summary>
    /// The close action is replaced on every call and runs when CloseButton closes the popup.
    /// </summary>
    public void UpdateInfo(string nguiSpriteName, Sprite icon, string title, string bodytext, Action closeAction)
    {
        _closeAction = closeAction;
        (View as InfoSpritePopupView).UpdateInfo(nguiSpriteName, icon, title, bodytext);
    }
}
