/*
 * Shows a popup for a cloud-versus-local save conflict: opening stores the request's two callbacks
 * and gives the view both levels, and each choice runs its callback once, then closes.
 */
using System;

public class CloudSaveConflictPopupState : PopupBaseState 
{
    #region Variables
    private Action _cloudAction;
    private Action _localAction;
    #endregion
    #region Constructors
    public CloudSaveConflictPopupState()
    {
    }
    #endregion
    #region Overrides 
    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        // The cast throws InvalidCastException unless the request is a
        // CloudSaveConflictPopupRequest.
        var popupRequest = (CloudSaveConflictPopupRequest)request;
        _localAction = popupRequest.LocalAction;
        _cloudAction = popupRequest.RemoteAction;
        ((CloudSaveConflictPopupView)View).Set(popupRequest.CloudLevel, popupRequest.PlayerLevel);
    }
    #endregion
    public void ChooseCloud()
    {
        if (_cloudAction != null)
        {
            _cloudAction.Invoke();
            // Both callbacks are cleared, so a later press of either choice finds null and only
            // closes the popup.
            _localAction = null;
            _cloudAction = null;
        }
        ClosePopup();
    }
    public void ChooseLocal()
    {
        if (_localAction != null)
        {
            _localAction.Invoke();
            _localAction = null;
            _cloudAction = null;
        }
        ClosePopup();
    }
}
