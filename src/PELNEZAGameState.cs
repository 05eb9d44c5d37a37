using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Storage;
using LanvoRix;

/// <summary>
/// The player's level and currency balance, saved in the game storage under "GameState".
/// </summary>
public class PELNEZAGameState : GameState<PELNEZAGameState>
{
    private const string StorageKey = "GameState";
    private const string LevelKey = "Level";
    private const string EarnedBalanceKey = "EarnedBalance";

    public int Level
    {
        get { return GetValue(LevelKey, 1); }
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
