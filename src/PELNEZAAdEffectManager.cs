/*
 * Keeps the running ad effects in a list and mirrors each one in the game save as start and end
 * ticks under its type's full name. Awake rebuilds the list from the save, and CreateEffect adds
 * and saves a new effect. Each frame, Update drops effects that are no longer active from both the
 * list and the save, calls OnEnded on them and raises OnEffectEnded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;

/// <summary>
/// The ad effects that run, each until its end time, saved with the game.
/// </summary>
public class PELNEZAAdEffectManager : SingletonMonobehaviour<PELNEZAAdEffectManager>
{
    private const string StorageKey = "AdEffects";

    public event Action<AdEffect> OnEffectStarted;
    public event Action<AdEffect> OnEffectEnded;

    public List<AdEffect> ActiveAdEffects { get; private set; }

    private static Dictionary<string, object> Saved
    {
        // Fetched from game storage on every use rather than cached.
        get { return Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey); }
    }

    protected override void Awake()
    {
        base.Awake();
        ActiveAdEffects = new List<AdEffect>();
        // Iterates a snapshot of the saved pairs.
        foreach (var pair in Saved.ToList())
        {
            // The key must resolve through Type.GetType to a type with a parameterless
            // constructor.
            var effect = (AdEffect)Activator.CreateInstance(Type.GetType(pair.Key));
            var times = (List<object>)pair.Value;
            effect.StartDateTime = new DateTime(Convert.ToInt64(times[0]), DateTimeKind.Utc);
            effect.EndDateTime = new DateTime(Convert.ToInt64(times[1]), DateTimeKind.Utc);
            ActiveAdEffects.Add(effect);
            // Restored effects get OnStarted, but OnEffectStarted is not raised for them.
            effect.OnStarted();
        }
        // Effects that ended while the game was closed end now, before anything reads the clock.
        Update();
    }

    public T GetEffect<T>() where T : AdEffect
    {
        return ActiveAdEffects.OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// Starts the effect for the seconds.
    /// </summary>
    public T CreateEffect<T>(int seconds) where T : AdEffect, new()
    {
        var effect = new T { StartDateTime = DateTime.UtcNow, EndDateTime = DateTime.UtcNow.AddSeconds(seconds) };
        ActiveAdEffects.Add(effect);
        // Saved under the type's full name, so the save holds one entry per effect type.
        Saved[typeof(T).FullName] = new List<object> { effect.StartDateTime.Ticks, effect.EndDateTime.Ticks };
        effect.OnStarted();
        if (OnEffectStarted != null)
            OnEffectStarted(effect);
        return effect;
    }

    private void Update()
    {
        // The inactive effects are copied out first, so the list can be changed inside the loop.
        foreach (var effect in ActiveAdEffects.Where(e => !e.IsActive).ToList())
        {
            ActiveAdEffects.Remove(effect);
            Saved.Remove(effect.GetType().FullName);
            effect.OnEnded();
            if (OnEffectEnded != null)
                OnEffectEnded(effect);
        }
    }
}
