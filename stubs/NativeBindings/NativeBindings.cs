// Stand-in of the platform's native bindings (not them): there is no app store on this machine, so
// opening the store page only logs it; nothing draws the spinner, it is only a flag.
using UnityEngine;

public class NativeBindings : LanvoRix.INativeBindings
{
    public void OpenStorePage(string appID)
    {
        Debug.Log("[Native stand-in] No app store here: the store page of " + appID + " stays closed.");
    }

    public bool SpinnerShown { get; private set; }

    public void ShowSpinner()
    {
        SpinnerShown = true;
    }

    public void HideSpinner()
    {
        SpinnerShown = false;
    }
}
