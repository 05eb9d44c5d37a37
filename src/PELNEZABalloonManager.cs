/*
 * Every five seconds, gives balloons to cars that have none. The advisor balloon goes first, to
 * one car at a time, then one XP balloon per check. The XP factory is loaded from the game
 * storage's Balloons dictionary in Start.
 */
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using PELNEZA;
using UnityEngine;

/// <summary>
/// Gives the city's cars their balloons: XP balloons from their factory, and the city advisor's
/// balloon while there is new advice. A car carries one balloon at a time.
/// </summary>
public class PELNEZABalloonManager : SingletonMonobehaviour<PELNEZABalloonManager>
{
    private const string StorageKey = "Balloons";
    private const string XPBalloonFactoryKey = "XPBalloonFactory";
    private const float CheckSeconds = 5f;

    private XPBalloonFactory _xpBalloons;
    private readonly AdvisorBalloon _advisorBalloon = new AdvisorBalloon();
    /// <summary>
    /// Set when the advisor balloon goes to a car, and cleared only by its CollectedEvent.
    /// </summary>
    private bool _advisorBalloonShown;
    private float _nextCheck;

    private void Start()
    {
        _xpBalloons = new XPBalloonFactory(new StorageDictionary(Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey)).GetStorageDict(XPBalloonFactoryKey));
        _advisorBalloon.CollectedEvent += balloon => _advisorBalloonShown = false;
    }

    private void Update()
    {
        if (Time.time < _nextCheck)
            return;
        _nextCheck = Time.time + CheckSeconds;
        var cars = FindObjectsOfType<Vehicle>().Where(v => v.Balloon == null).ToList();
        if (cars.Count > 0 && !_advisorBalloonShown && _advisorBalloon.IsAvailable)
        {
            _advisorBalloonShown = true;
            cars[0].ShowBalloon(_advisorBalloon);
            // This car is dropped from the list so that the XP balloon goes to a different car.
            cars.RemoveAt(0);
        }
        if (cars.Count > 0 && _xpBalloons.CanProduce())
        {
            cars[0].ShowBalloon(_xpBalloons.Produce());
            // Saves the factory right after Produce, so the storage holds it as it is after
            // producing.
            new StorageDictionary(Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey)).Set(XPBalloonFactoryKey, _xpBalloons);
        }
    }
}
