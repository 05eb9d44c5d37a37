using System.Collections.Generic;
using LanvoRix;

/// <summary>
/// The busy spinner, shown by the platform while anything has asked for it.
/// </summary>
public class SpinnerManager : Singleton<SpinnerManager>
{
    private readonly HashSet<object> _requests = new HashSet<object>();

    public void PushSpinnerRequest(object requester)
    {
        if (_requests.Add(requester) && _requests.Count == 1)
            Singleton<MultiplatformManager>.Instance.NativeBindings.ShowSpinner();
    }

    public void PopSpinnerRequest(object requester)
    {
        if (_requests.Remove(requester) && _requests.Count == 0)
            Singleton<MultiplatformManager>.Instance.NativeBindings.HideSpinner();
    }
}
