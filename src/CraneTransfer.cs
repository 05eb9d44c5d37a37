/*
 * Models one crane move between two islands, timed by their distance. Start creates the
 * TransferBehaviour routine and hands it to the Scheduler on the game state object. The routine
 * takes one crane off the origin, waits InitialTime, adds one crane at the destination and then
 * raises TransferFinishedEvent. While the routine runs, time left and the speed-up costs come from
 * the Scheduler; before Start they come from InitialTime.
 */
using UnityEngine;
using System.Collections;
using IXBERO.Scheduling;
using LanvoRix;
using IXBERO.Core;

public class CraneTransfer
{
    //Note: the length of the transfer in seconds is equal to the resulting distance.
    private const double _timeCostMultiplierCash = 1000;
    private const double _timeCostMultiplierGold = 2;
    private const double _distanceTimeMultiplier = 1;

    public delegate void TransferFinishedEventHandler(CraneTransfer sender);
    public event TransferFinishedEventHandler TransferFinishedEvent;
    /// <summary>
    /// Null until Start. TimeLeft uses it to choose between the Scheduler's figure and InitialTime.
    /// </summary>
    IEnumerator _transferBehaviour;

    public CraneTransfer(Island fromIsland, Island toIsland)
    {
        this.OriginIsland = fromIsland;
        this.DestinationIsland = toIsland;
    }


    public Island OriginIsland { get; private set; }
    public Island DestinationIsland { get; private set; }

    public double InitialTime
    {
        get { return _distanceTimeMultiplier*this.InitialDistance;}
    }

    public double TimeLeft
    {
        get {
            if (_transferBehaviour != null)
            {
                return Scheduler.TimeLeft(_transferBehaviour);                
            }
            else
            {
                return this.InitialTime;
            }
        }
    }



    public int InitialSpeedUpCostGold
    {
        get { return (int)(this.InitialTime * _timeCostMultiplierGold);}
    }

    public int InitialSpeedUpCostCash
    {
        // Example: a distance of 30 gives an InitialTime of 30, so the cost is 60 gold or 30000
        // cash. The cast to int truncates any fraction.
        get { return (int)(this.InitialTime * _timeCostMultiplierCash);}
    }

    public int SpeedUpCostGold
    {
        get { return (int)(this.TimeLeft * _timeCostMultiplierGold); }
    }

    public int SpeedUpCostCash
    {
        get { return (int)(this.TimeLeft * _timeCostMultiplierCash); }
    }

    public double InitialDistance
    {
        get { return PELNEZAIslandsManager.Instance.GetDistance(this.OriginIsland, this.DestinationIsland); }
    }

    /// <summary>
    /// Distance left on the route.
    /// </summary>
    /// <returns>The distance.</returns>
    public double DistanceLeft
    {
        // The remaining distance scales with the share of time left. With InitialDistance 30 and
        // TimeLeft 15, the result is 15.
        get { return this.InitialDistance*(this.TimeLeft/this.InitialTime); }
    }


    protected virtual void FireTransferFinishedEvent(CraneTransfer sender)
    {
        if (TransferFinishedEvent != null) TransferFinishedEvent(sender);
    }
        

    public void Start()
    {
        _transferBehaviour = this.TransferBehaviour();
        Scheduler.Instance.StartRoutine(_transferBehaviour, PELNEZAGameState.Instance.gameObject);
    }

    public void SpeedUp()
    {

    }
        
    IEnumerator WaitForTransfer()
    {
        yield return Timing.GameTime + this.InitialTime;
    }

    IEnumerator TransferBehaviour()
    {
        // The origin count drops when the routine starts, but the destination gains a crane only
        // after the wait, so a moving crane counts on neither island.
        CraneManager.Instance.SetCraneCount(this.OriginIsland, CraneManager.Instance.GetCraneCount(this.OriginIsland) - 1);

        yield return this.WaitForTransfer();

        CraneManager.Instance.SetCraneCount(this.DestinationIsland, CraneManager.Instance.GetCraneCount(this.DestinationIsland) + 1);
        this.FireTransferFinishedEvent(this);
    }
}
