/// <summary>
/// Read-only record of this install's local save state: game version, save-state identifier,
/// install identifier and whether the install is new, all fixed by the constructor.
/// </summary>
public class LocalGameState
{
    public System.Version LocalGameVersion { get; private set; }

    public string LocalSaveStateGuid { get; private set; }
    public string InstallGuid { get; private set; }
    public bool IsNewInstall { get; private set; }

    public LocalGameState(System.Version localGameVersion, string localSaveStateGuid, string installGuid, bool isNewInstall)
    {
        LocalGameVersion = localGameVersion;
        LocalSaveStateGuid = localSaveStateGuid;
        InstallGuid = installGuid;
        IsNewInstall = isNewInstall;
    }
}
