using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The game's web service for the friend code and gift codes, as a stand-in on this machine: no
/// server is called. A pull gives the player a friend code; a redeemed code is answered from the
/// gift codes it keeps, as the server would answer: the reward ("version|Cash=500|Gold=5") once
/// per player, else a status word. Other players' friend codes are not known here.
/// </summary>
public class PELNEZAWebService : SingletonMonobehaviour<PELNEZAWebService>
{
    private const string StorageKey = "WebService";
    private const string UserKeyKey = "UserKey";
    private const string UsedPrefix = "used:";

    public delegate void PullRequestCompletedEventHandler();
    public event PullRequestCompletedEventHandler PullRequestCompleted;

    /// <summary>
    /// The gift codes the service knows, each with its answer.
    /// </summary>
    public Dictionary<string, string> giftCodes = new Dictionary<string, string>();

    private static Dictionary<string, object> State
    {
        get { return Storage.Get(StorageLifecycle.Forever).GetDictionary(StorageKey); }
    }

    public string UserKey
    {
        get { return State.GetString(UserKeyKey, null); }
    }

    public void ForcePullRequest()
    {
        if (UserKey == null)
            State[UserKeyKey] = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        if (PullRequestCompleted != null)
            PullRequestCompleted();
    }

    public WWW RedeemCode(string code)
    {
        var request = new WWW("redeem/" + Uri.EscapeDataString(code));
        string answer;
        if (!giftCodes.TryGetValue(code, out answer))
            request.text = "UNKNOWN_CODE";
        else if (State.GetBoolean(UsedPrefix + code, false))
            request.text = "GIFTCODE_ALREADY_USED";
        else
        {
            State[UsedPrefix + code] = true;
            request.text = answer;
        }
        return request;
    }

    /// <summary>
    /// The currencies of an answer: its version, then name=amount pairs, split by '|'.
    /// </summary>
    public static Currencies ParseCurrencies(string text, out int versionNumber)
    {
        var parts = (text ?? string.Empty).Split('|');
        int.TryParse(parts[0], out versionNumber);
        var currencies = new Currencies();
        foreach (var pair in parts.Skip(1).Select(p => p.Split('=')))
        {
            decimal amount;
            if (pair.Length == 2 && decimal.TryParse(pair[1], NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
                currencies += new Currencies(pair[0], amount);
        }
        return currencies;
    }
}
