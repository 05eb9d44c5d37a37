using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;
using PELNEZA.Translation;

/// <summary>
/// The player's settings, kept in Forever storage so that they survive a restart and a new game.
/// </summary>
public class PELNEZASettings
{
    private const string StorageKey = "Settings";
    private const string CultureIdentifierKey = "CultureIdentifier";
    private const string SoundEffectsEnabledKey = "SoundEffectsEnabled";

    private static Dictionary<string, object> State
    {
        get { return Storage.Get(StorageLifecycle.Forever).GetDictionary(StorageKey); }
    }

    /// <summary>
    /// The chosen culture; the first culture of the string tables until one is chosen.
    /// </summary>
    public string CultureIdentifier
    {
        get { return State.GetString(CultureIdentifierKey, Localization.Cultures[0].Names[0]); }
    }

    public bool SoundEffectsEnabled
    {
        get { return State.GetBoolean(SoundEffectsEnabledKey, true); }
        set { State[SoundEffectsEnabledKey] = value; }
    }

    /// <summary>
    /// Makes the culture named by identifier current and keeps the choice. An unknown identifier
    /// changes nothing.
    /// </summary>
    public void SwitchLanguage(string identifier)
    {
        if (Localization.SetCulture(identifier))
            State[CultureIdentifierKey] = identifier;
    }
}
