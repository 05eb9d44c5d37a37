/// <summary>
/// The view of a popup; its close button closes the popup.
/// </summary>
public abstract class PopupBaseView : StateView
{
    public PopupBaseState PopupState
    {
        get { return (PopupBaseState)State; }
    }

    public virtual void OnCloseClicked()
    {
        PopupState.ClosePopup();
    }

    /// <summary>
    /// A tap on the dark overlay around the popup dismisses it.
    /// </summary>
    public virtual void OnBlackOverlayClicked()
    {
        PopupState.Dismiss();
    }
}
