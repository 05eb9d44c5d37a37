using System;

/// <summary>
/// A place in the cloud that holds one save of the game.
/// </summary>
public interface ICloudStorage
{
    bool Authenticated { get; }

    void Authenticate(Action<bool> onCompleted);

    /// <summary>
    /// Gives the saved bytes, or null when there are none or loading failed.
    /// </summary>
    void LoadFromCloud(Action<byte[]> onCompleted);

    void SaveToCloud(byte[] data);
}
