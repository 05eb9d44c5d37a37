using IXBERO.Core;
using IXBERO.Storage;

/// <summary>
/// Which of the player's islands is the current one, saved with the game.
/// </summary>
public class PELNEZAIslandsManager : SingletonMonobehaviour<PELNEZAIslandsManager>
{
    private const string StorageKey = "Islands";
    private const string CurrentIslandKey = "CurrentIsland";

    public Island CurrentIsland
    {
        get { return (Island)Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey).GetInt(CurrentIslandKey, (int)Island.GoneGreenlands); }
        set { Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey)[CurrentIslandKey] = (long)value; }
    }
}
