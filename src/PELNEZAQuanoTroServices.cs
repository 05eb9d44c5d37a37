using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;

/// <summary>
/// The game's online services: the players whose islands can be visited, votes for them, and the
/// player's account. They answer from the game's server (QuanoTroServer).
/// </summary>
public class PELNEZAQuanoTroServices : SingletonMonobehaviour<PELNEZAQuanoTroServices>
{
    private readonly QuanoTroServer _server = new QuanoTroServer();

    public static PELNEZAQuanoTroServices InstanceIfAvailable
    {
        get { return IsAvailable ? Instance : null; }
    }

    public List<VisitingPlayer> GetPlayers()
    {
        return _server.GetPlayers().Select(p => new VisitingPlayer
        {
            InstallUuid = p.InstallUuid, Name = p.Name, Level = p.Level, LevelProgress = p.LevelProgress, Population = p.Population, Score = p.Score, Votes = p.Votes,
            Island = System.Enum.TryParse(p.Island, out Island island) ? island : Island.None
        }).ToList();
    }

    public void VoteForPlayer(string installUuid)
    {
        _server.Vote(installUuid);
    }

    public bool Login(string name, string password)
    {
        return _server.Login(name, password);
    }
}
