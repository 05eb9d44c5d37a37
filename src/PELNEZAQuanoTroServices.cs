using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Core;
using IXBERO.Promo;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The game's online services: the players whose islands can be visited, votes for them, the
/// player's account, and the other games of the cross-promotion. They answer from the game's server
/// (QuanoTroServer), to which the player's game sends its own figures and island.
/// </summary>
public class PELNEZAQuanoTroServices : SingletonMonobehaviour<PELNEZAQuanoTroServices>
{
    private const string StorageKey = "QuanoTro";
    private const string InstallUuidKey = "InstallUuid";
    private const string AccountNameKey = "AccountName";

    private readonly QuanoTroServer _server = new QuanoTroServer();

    public static PELNEZAQuanoTroServices InstanceIfAvailable
    {
        get { return IsAvailable ? Instance : null; }
    }

    private static Dictionary<string, object> State
    {
        get { return Storage.Get(StorageLifecycle.Forever).GetDictionary(StorageKey); }
    }

    /// <summary>
    /// The id that the server knows this install by, made when the services first start, so that
    /// the game's saves keep it.
    /// </summary>
    public string InstallUuid
    {
        get { return (string)State[InstallUuidKey]; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (!State.ContainsKey(InstallUuidKey))
            State[InstallUuidKey] = Guid.NewGuid().ToString("N");
    }

    public List<VisitingPlayer> GetPlayers()
    {
        return _server.GetPlayers().Select(p => new VisitingPlayer
        {
            InstallUuid = p.InstallUuid, Name = p.Name, Level = p.Level, LevelProgress = p.LevelProgress, Population = p.Population, Score = p.Score, Votes = p.Votes,
            Island = System.Enum.TryParse(p.Island, out Island island) ? island : Island.None, IslandData = p.IslandData
        }).ToList();
    }

    /// <summary>
    /// Sends the player's figures and island to the server, so that others find them there: the
    /// account's name (else the start of the install id), the level and its progress in percent, the population, the XP as score.
    /// </summary>
    public void PublishPlayer()
    {
        var city = CityIsland.Current;
        if (city == null || !PELNEZAGameState.IsAvailable)
            return;
        var state = PELNEZAGameState.Instance;
        var data = new JSONObject();
        data["tiles"] = city.isometricIsland.grid.GetComponentsInChildren<GridTile>(true).Where(t => t.status == GridTile.Status.Created)
            .Select(t => new Dictionary<string, object> { { "name", t.name.Replace("(Clone)", "") }, { "u", t.index.u }, { "v", t.index.v }, { "mirrored", t.mirrored } }).ToList();
        _server.Publish(new QuanoTroServer.Player
        {
            InstallUuid = InstallUuid, Name = State.GetString(AccountNameKey, InstallUuid.Substring(0, 8)), Level = state.Level,
            LevelProgress = Mathf.RoundToInt(state.LevelProgress * 100), Population = state.GlobalPopulation, Score = (int)state.Balance.GetValue("XP"), Island = city.island.ToString(), IslandData = data.ToString()
        });
    }

    public List<QuanoTroGame> GetGames()
    {
        return _server.GetGames().Select(g => new QuanoTroGame { AppId = g.AppId, BannerImage = new Texture2D(512, 256) { name = g.AppId } }).ToList();
    }

    public void VoteForPlayer(string installUuid)
    {
        _server.Vote(installUuid);
    }

    /// <summary>
    /// Logs in; the account's name is then the player's name on the server.
    /// </summary>
    public bool Login(string name, string password)
    {
        if (!_server.Login(name, password))
            return false;
        State[AccountNameKey] = name;
        return true;
    }

    /// <summary>
    /// Makes the account and logs in to it; false when the name is taken.
    /// </summary>
    public bool CreateAccount(string name, string password)
    {
        return _server.CreateAccount(name, password) && Login(name, password);
    }

    /// <summary>
    /// The game sends its figures when it quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        PublishPlayer();
    }
}
