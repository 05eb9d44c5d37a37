using System;
using System.Collections.Generic;
using IXBERO.Core;
using PELNEZA;

/// <summary>
/// Starts the game over from its welcome scene when it comes back after a long pause, so it
/// reloads what may have changed meanwhile; while a critical process (a popup that must finish)
/// runs, the restart waits for it to end.
/// </summary>
public class PELNEZASessionRestarter : SingletonMonobehaviour<PELNEZASessionRestarter>
{
    private static readonly TimeSpan RestartAfterPause = TimeSpan.FromMinutes(30);

    private readonly HashSet<object> _criticalProcesses = new HashSet<object>();
    private DateTime _pausedAt = DateTime.MaxValue;
    private bool _restartPending;

    public void RegisterCriticalProcess(object process)
    {
        _criticalProcesses.Add(process);
    }

    public void UnregisterCriticalProcess(object process)
    {
        _criticalProcesses.Remove(process);
        if (_restartPending && _criticalProcesses.Count == 0)
            Restart();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
            _pausedAt = DateTime.UtcNow;
        else if (DateTime.UtcNow - _pausedAt > RestartAfterPause)
        {
            _pausedAt = DateTime.MaxValue;
            if (_criticalProcesses.Count == 0)
                Restart();
            else
                _restartPending = true;
        }
    }

    private void Restart()
    {
        _restartPending = false;
        Loader.LoadScene(new WelcomeSceneRequest());
    }
}
