/// <summary>
/// Decides what to do with a cloud save that was just pulled, against the save on this device.
/// </summary>
public static class ConflictResolver
{
    public enum ConflictSolution
    {
        /// <summary>The cloud holds the save state of this device: nothing to do.</summary>
        None,
        /// <summary>The device save was never played: the cloud save replaces it.</summary>
        UseCloud,
        /// <summary>Both saves moved on: the player chooses.</summary>
        AskPlayer
    }

    public static ConflictSolution Resolve(LocalGameState local, CloudGameState cloud)
    {
        if (cloud.SaveGame == null || cloud.SaveStateGuid == local.LocalSaveStateGuid)
            return ConflictSolution.None;

        return local.IsNewInstall ? ConflictSolution.UseCloud : ConflictSolution.AskPlayer;
    }
}
