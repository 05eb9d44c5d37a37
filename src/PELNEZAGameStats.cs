using LanvoRix;

/// <summary>
/// Counts of what the player did, saved in the game storage under "GameStats".
/// </summary>
public class PELNEZAGameStats : GameStats<PELNEZAGameStats>
{
    private const string NumberOfTimesPlayedKey = "NumberOfTimesPlayed";

    /// <summary>
    /// How many times the game was started on this save, this start included.
    /// </summary>
    public int NumberOfTimesPlayed
    {
        get { return GetValue(NumberOfTimesPlayedKey, 0); }
    }

    protected override void Start()
    {
        base.Start();
        SetValue(NumberOfTimesPlayedKey, NumberOfTimesPlayed + 1);
    }
}
