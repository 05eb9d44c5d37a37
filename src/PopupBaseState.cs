using System;
using IXBERO.Core;

/// <summary>
/// The state of a popup, opened by the PopupManager from a request.
/// </summary>
public abstract class PopupBaseState : State
{
    public bool Closed { get; private set; }

    public virtual void OpenPopup(PopupRequest request)
    {
        Closed = false;
        Enter(null);
    }

    public void ClosePopup(Action callback = null)
    {
        ClosePopup(callback, true, false);
    }

    /// <summary>
    /// Closes the popup, then runs the callback; a popup that is closed already stays so and the
    /// callback does not run.
    /// </summary>
    public virtual void ClosePopup(Action callback, bool animate, bool synchronous)
    {
        if (Closed)
            return;

        Closed = true;
        Leave(null);
        if (callback != null)
            callback();
        SingletonMonobehaviour<PopupManager>.Instance.OnPopupClosed(this);
    }

    /// <summary>
    /// Tapping outside the popup or pressing back closes it.
    /// </summary>
    protected virtual void DismissPopup()
    {
        ClosePopup();
    }

    internal void Dismiss()
    {
        DismissPopup();
    }
}
