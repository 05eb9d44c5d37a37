/*
 * Holds one cloud save as a snapshot: the game data dictionary plus its save, save-state and
 * install identifiers, player level and game version, all set once by the constructor and
 * read-only from outside.
 */
using System.Collections.Generic;

public class CloudGameState
{
    /// <summary>
    /// Stores the arguments as given, with no null checks; the dictionary is kept by reference, so
    /// later changes to it show through SaveGame.
    /// </summary>
    public CloudGameState(Dictionary<string, object> gameDict, string saveGuid, string saveStateGuid, string installGuid, int playerLevel, System.Version gameVersion)
    {
        SaveGame = gameDict;
        SaveGuid = saveGuid;
        SaveStateGuid = saveStateGuid;
        InstallGuid = installGuid;
        PlayerLevel = playerLevel;
        GameVersion = gameVersion;
    }

    public Dictionary<string, object> SaveGame { get; private set; }
    public string SaveGuid { get; private set; }
    public string InstallGuid { get; private set; }
    public string SaveStateGuid { get; private set; }
    public int PlayerLevel { get; private set; }
    public System.Version GameVersion { get; private set; }

}
