/*
 * Tracks crane transfers between islands. MoveCrane checks the crane count on the origin island
 * and, if there is any crane, creates and starts a CraneTransfer, adds it to TransfersInProgress
 * and subscribes to its finished event. When that event fires, HandleCraneTransferFinished removes
 * the transfer and unsubscribes, so finished transfers leave the list.
 */
using UnityEngine;
using IXBERO.Core;
using LanvoRix;
using IXBERO.Scheduling;
using Engine.Models;

using System;
using System.Collections.Generic;

public sealed class CraneManager : SingletonMonobehaviour<CraneManager>
{
    public ObservableList<CraneTransfer> TransfersInProgress { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        this.TransfersInProgress = new ObservableList<CraneTransfer>();
    }


    public bool MoveCrane(Island fromIsland, Island toIsland)
    {
        // A wrong origin is only logged. The method still goes on to check the crane count and may
        // start the transfer.
        if (fromIsland != CityIsland.Current.island)
        {
            Debug.LogException(new Exception("You can only transfer from the currently opened island"));
        }
        int craneCount = this.GetCraneCount(fromIsland);
        if (craneCount > 0)
        {
            this.StartTransfer(fromIsland, toIsland);
            return true;
        }
        else
        {
            return false;
        }

    }


    void StartTransfer(Island fromIsland, Island toIsland)
    {
        CraneTransfer transfer = new CraneTransfer(fromIsland, toIsland);
        transfer.Start();
        this.TransfersInProgress.Add(transfer);
        transfer.TransferFinishedEvent += HandleCraneTransferFinished;
    }

    public int GetCraneCount(Island island)
    {
        return 0;
    }

    public void SetCraneCount(Island island, int count)
    {
    }


    /// <summary>
    /// Unsubscribing here detaches the manager's handler from the finished transfer. A transfer
    /// that is not in the list is only logged.
    /// </summary>
    void HandleCraneTransferFinished(CraneTransfer finishedTransfer)
    {
        if (this.TransfersInProgress.Contains(finishedTransfer))
        {
            this.TransfersInProgress.Remove(finishedTransfer);
            finishedTransfer.TransferFinishedEvent -= HandleCraneTransferFinished;
        }
        else
        {
            Debug.LogWarning("A crane transfer is finished but wasnt in the current transfers list");
        }

    }

}
