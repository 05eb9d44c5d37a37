using System;
using PELNEZA.Translation;

/// <summary>
/// State for the generic popup. 
/// </summary>
public class GenericPopupState : PopupBaseState
{
    #region Actions
    private Action _greenButtonAction;
    private Action _redButtonAction;
    private Action _closeAction;
    #endregion
    #region Constructors

    public GenericPopupState()
    {
    }

    #endregion
    #region Overrides
    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        var popupRequest = (GenericPopupRequest)request;
        UpdateInfo(popupRequest.Title, popupRequest.Bodytext, popupRequest.Greentext, popupRequest.Redtext, popupRequest.Icon,
            popupRequest.GreenAction, popupRequest.RedAction, popupRequest.CloseAction, popupRequest.Dismissable);
    }
    #endregion
    #region View Events
    public void GreenButton()
    {
        // The green action runs only through the close callback, so it fires after the popup has
        // closed, not while it is still showing.
        ClosePopup(() =>
        {
            _greenButtonAction?.Invoke();
        });
    }

    public void RedButton()
    {
        ClosePopup(() =>
        {
            _redButtonAction?.Invoke();
        });
    }

    public void CloseButton()
    {
        // The close action is passed directly; a null one is handed to ClosePopup unchanged.
        ClosePopup(_closeAction);
    }

    /// <summary>
    /// Tapping outside or pressing back closes the popup only when the view reports it as
    /// dismissable; otherwise the request is ignored and the close action does not run.
    /// </summary>
    protected override void DismissPopup()
    {

        if (((GenericPopupView)View).Dismissable)
        {
            ClosePopup(_closeAction);
        }
    }
    #endregion
    #region Private Functions
    /// <summary>
    /// Sets the Generic popup close state with the appropriate information.
    /// </summary>
    /// <param name="title">Title displayed on the popup</param>
    /// <param name="bodytext">Text that contains the main part of the message</param>
    /// <param name="greentext">Text that goes on the green button</param>
    /// <param name="redtext">Text that goes on the red button</param>
    /// <param name="icon">Icon to display on the button</param>
    /// <param name="greenButtonAction">Action to invoke when green button is pressed</param>
    /// <param name="redButtonAction">Action to invoke when red button is pressed</param>
    /// <param name="closeAction">Action to invoke when popup is closed</param>
    /// <param name="dismissable">Whether the popup can be closed through the "X" or just pressing outside of the popup</param>
    private void UpdateInfo(ILocalizedString title, ILocalizedString bodytext, ILocalizedString greentext,
        ILocalizedString redtext, UnityEngine.Sprite icon, Action greenButtonAction, Action redButtonAction, Action closeAction, bool dismissable)
    {
        // The actions are replaced on every open, so callbacks from an earlier request cannot fire
        // for a later one.
        _redButtonAction = redButtonAction;
        _greenButtonAction = greenButtonAction;
        _closeAction = closeAction;
        ((GenericPopupView)View).UpdateInfo(title, bodytext, greentext, redtext, icon, dismissable);
    }
    #endregion
}
