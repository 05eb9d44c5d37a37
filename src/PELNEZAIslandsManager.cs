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

    /// <summary>
    /// The game-state key that is true once the island is unlocked; the HUD marks the world map
    /// when one is set.
    /// </summary>
    public static string UnlockedKey(Island island)
    {
        return "UnlockedIsland" + island;
    }

    /// <summary>
    /// The first island is the player's from the start, the others once unlocked.
    /// </summary>
    public bool IsUnlocked(Island island)
    {
        return island == Island.GoneGreenlands || PELNEZAGameState.Instance.GetValue(UnlockedKey(island), false);
    }
}
