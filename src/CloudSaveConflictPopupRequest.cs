using System;

/// <summary>
/// Asks the player to keep the save on this device (LocalAction) or take the cloud save
/// (RemoteAction).
/// </summary>
public class CloudSaveConflictPopupRequest : PopupRequest
{
    public CloudSaveConflictPopupRequest(int cloudLevel, int playerLevel, Action localAction, Action remoteAction)
        : base(typeof(CloudSaveConflictPopupState), enqueue: true)
    {
        CloudLevel = cloudLevel;
        PlayerLevel = playerLevel;
        LocalAction = localAction;
        RemoteAction = remoteAction;
    }

    public int CloudLevel { get; private set; }
    public int PlayerLevel { get; private set; }
    public Action LocalAction { get; private set; }
    public Action RemoteAction { get; private set; }
}
