/// <summary>
/// Another player whose island can be visited, as the game's server knows them.
/// </summary>
public class VisitingPlayer
{
    public string InstallUuid { get; set; }
    public string Name { get; set; }
    public int Level { get; set; }
    /// <summary>
    /// The way from the level to the next, in percent.
    /// </summary>
    public int LevelProgress { get; set; }
    public int Population { get; set; }
    public int Score { get; set; }
    public int Votes { get; set; }
    public Island Island { get; set; }
    /// <summary>The island's data as JSON text, as the server hands it out.</summary>
    public string IslandData { get; set; }
}
