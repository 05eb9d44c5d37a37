using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix.Tracking;
using PELNEZAEnums;

/// <summary>
/// How far the player is in the tutorial, saved with the game.
/// </summary>
public class PELNEZATutorialManager : SingletonMonobehaviour<PELNEZATutorialManager>
{
    private const string StorageKey = "Tutorial";
    private const string StateKey = "State";

    public PELNEZATutorialState State
    {
        get { return (PELNEZATutorialState)Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey).GetInt(StateKey, (int)PELNEZATutorialState.Initial); }
        private set { Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey)[StateKey] = (long)value; }
    }

    /// <summary>
    /// Skips the rest of the tutorial: it is finished.
    /// </summary>
    public void QuitTutorial()
    {
        Trackers.Instance.Track(new Tutorial("quit", State.ToString()));
        State = PELNEZATutorialState.Finished;
    }
}
