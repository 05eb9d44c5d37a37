// Stand-in of the Vungle ads SDK (not the SDK): there is no ad network here, so it never finishes
// initializing and never has a video to play; nothing pays. Only the members that the game calls.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
    public bool WasCallToActionClicked { get; set; }
}

public static class Vungle
{
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action onInitializeEvent;

    public static void init(string appId, string[] placements)
    {
    }

    public static bool isAdvertAvailable(string placementId) => false;

    public static void playAd(Dictionary<string, object> options, string placementId)
    {
        onAdFinishedEvent?.Invoke(placementId, new AdFinishedEventArgs());
    }
}
