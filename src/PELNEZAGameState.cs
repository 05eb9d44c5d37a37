using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using PELNEZAEnums;
using LanvoRix;

/// <summary>
/// The player's level and currency balance, saved in the game storage under "GameState".
/// </summary>
public class PELNEZAGameState : GameState<PELNEZAGameState>
{
    private const string StorageKey = "GameState";
    private const string LevelKey = "Level";
    private const string EarnedBalanceKey = "EarnedBalance";
    private const string IslandValuesKey = "IslandValues";

    /// <summary>
    /// The XP that each level needs, from level 1 up to the top level.
    /// </summary>
    public long[] levelXP = { 0, 50, 150, 300, 500, 800, 1200, 1700, 2300, 3000 };

    public int Level
    {
        get { return GetValue(LevelKey, 1); }
    }

    public int GlobalPopulation { get { return GetValue("GlobalPopulation", 0); } }
    public int GlobalHousing { get { return GetValue("GlobalHousing", 0); } }
    public int GlobalEmployees { get { return GetValue("GlobalEmployees", 0); } }
    public int GlobalJobs { get { return GetValue("GlobalJobs", 0); } }
    public int GlobalHappiness { get { return GetValue("GlobalHappiness", 0); } }

    /// <summary>
    /// Keeps a figure of one island; its sum over all the islands is the global figure.
    /// </summary>
    public void SetIslandValue(Island island, string key, int value)
    {
        var values = new Dictionary<string, object>(GetValue(IslandValuesKey, new Dictionary<string, object>()));
        values[island + "." + key] = (long)value;
        SetValue(IslandValuesKey, values);
        SetValue("Global" + key, values.Where(pair => pair.Key.EndsWith("." + key)).Sum(pair => Convert.ToInt32(pair.Value)));
    }

    public bool ReachedMaxLevel
    {
        get { return Level >= levelXP.Length; }
    }

    /// <summary>
    /// The way from the level's XP to the next level's, from 0 to 1; at the top level it is full.
    /// </summary>
    public float LevelProgress
    {
        get
        {
            if (ReachedMaxLevel)
                return 1f;
            var from = levelXP[Level - 1];
            return UnityEngine.Mathf.Clamp01((float)(Balance.GetValue("XP") - from) / (levelXP[Level] - from));
        }
    }

    /// <summary>
    /// The currencies the player holds.
    /// </summary>
    public Currencies Balance
    {
        get
        {
            var balance = new Currencies();
            foreach (var pair in GetValue(EarnedBalanceKey, new Dictionary<string, object>()))
                balance += new Currencies(pair.Key, Convert.ToDecimal(pair.Value));
            return balance;
        }
        private set
        {
            SetValue(EarnedBalanceKey, value.Names.ToDictionary(name => name, name => (object)(double)value.GetValue(name)));
        }
    }

    public void EarnCurrencies(Currencies earned, object earnSource)
    {
        if (earned == null || earned.IsEmpty())
            return;
        Balance += earned;
        // Each level the XP reaches is announced with its popup.
        while (!ReachedMaxLevel && Balance.GetValue("XP") >= levelXP[Level])
        {
            SetValue(LevelKey, Level + 1);
            PELNEZAAudioManager.Instance.PlayClip(Clip.LevelUp);
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new LevelUpPopupRequest(Level));
            Notify(PELNEZAInterestingRatingTriggerEventType.LevelUp);
        }
    }

    /// <summary>
    /// Tells the rating prompt of an event it counts.
    /// </summary>
    private static void Notify(PELNEZAInterestingRatingTriggerEventType type)
    {
        var messenger = ServiceLocator.Find<Messenger>();
        if (messenger != null)
            messenger.Invoke(new InterestingRatingTriggerEvent<PELNEZAInterestingRatingTriggerEventType>(type));
    }

    /// <summary>
    /// Takes the price from the balance when every currency of it is there. The callback hears
    /// whether it was, with the price.
    /// </summary>
    public bool SpendCurrencies(Currencies price, Action<bool, Currencies> onSpent)
    {
        var balance = Balance;
        bool canPay = price.Names.All(name => balance.GetValue(name) >= price.GetValue(name));
        if (canPay)
        {
            var rest = new Currencies();
            foreach (var name in balance.Names.Union(price.Names))
                rest += new Currencies(name, balance.GetValue(name) - price.GetValue(name));
            Balance = rest;
            Notify(PELNEZAInterestingRatingTriggerEventType.SpendCurrencies);
        }

        if (onSpent != null)
            onSpent(canPay, price);
        return canPay;
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
            StorageController.SaveAll();
    }

    private void OnApplicationQuit()
    {
        StorageController.SaveAll();
    }

    protected override string GetStorageKey()
    {
        return StorageKey;
    }

    protected override StorageLifecycle GetLifecycle()
    {
        return StorageLifecycle.Game;
    }
}
