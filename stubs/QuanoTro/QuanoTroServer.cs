// Stand-in of the game's server for players, their islands, votes and accounts (not the server): it
// runs on this machine and keeps what is sent to it in a file of the data folder
// (<data folder>/QuanoTroServer.json), answering from that. The other games that it hands out for
// the cross-promotion are its data file QuanoTroGames.json, shipped with it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class QuanoTroServer
{
    public class Player
    {
        public string InstallUuid { get; set; }
        public string Name { get; set; }
        public int Level { get; set; }
        /// <summary>The way from the player's level to the next, in percent.</summary>
        public int LevelProgress { get; set; }
        public int Population { get; set; }
        public int Score { get; set; }
        public int Votes { get; set; }
        public string Island { get; set; }
        /// <summary>The island's data as JSON text: its tiles.</summary>
        public string IslandData { get; set; }
    }

    public class Game
    {
        public string AppId { get; set; }
    }

    private class Data
    {
        public Dictionary<string, Player> Players { get; set; } = new Dictionary<string, Player>();
        public Dictionary<string, string> Accounts { get; set; } = new Dictionary<string, string>();
    }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "QuanoTroServer.json"); }
    }

    private static Data Load()
    {
        return File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath)) : new Data();
    }

    private static void Save(Data data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
    }

    /// <summary>Keeps the player's public data, as a player's game sends it.</summary>
    public void Publish(Player player)
    {
        var data = Load();
        Player known;
        if (data.Players.TryGetValue(player.InstallUuid, out known))
            player.Votes = known.Votes;
        data.Players[player.InstallUuid] = player;
        Save(data);
    }

    public List<Player> GetPlayers()
    {
        return Load().Players.Values.ToList();
    }

    /// <summary>The other games of the cross-promotion.</summary>
    public List<Game> GetGames()
    {
        using (var stream = typeof(QuanoTroServer).Assembly.GetManifestResourceStream("QuanoTroGames.json"))
            return JsonSerializer.Deserialize<List<Game>>(stream);
    }

    /// <summary>One more vote for the player; false for a player the server does not know.</summary>
    public bool Vote(string installUuid)
    {
        var data = Load();
        Player player;
        if (!data.Players.TryGetValue(installUuid, out player))
            return false;
        player.Votes++;
        Save(data);
        return true;
    }

    /// <summary>Makes the account; false when the name is taken.</summary>
    public bool CreateAccount(string name, string password)
    {
        var data = Load();
        if (data.Accounts.ContainsKey(name))
            return false;
        data.Accounts[name] = password;
        Save(data);
        return true;
    }

    public bool Login(string name, string password)
    {
        string known;
        return Load().Accounts.TryGetValue(name, out known) && known == password;
    }
}
