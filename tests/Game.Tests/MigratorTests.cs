/*
 * Checks the save migrator against hand-written JSON saves. OldSave holds entries that the
 * migration steps reshape. Migrate returns a collection with 5 entries for that save and an empty
 * one when run again or when the saves hold nothing. The last test restarts twice with a level
 * above the level table and checks that the XP bar stays full.
 */
using System.Collections.Generic;
using System.Linq;
using IXBERO.Storage;
using PELNEZAMigrator;
using Xunit;

public class MigratorTests : GameTest
{
    private const string OldSave = @"{
        ""Timing"": { ""BaseTime"": 10000000000, ""StartTicks"": 0 },
        ""GoneGreenlandsGrid"": { ""3"": 1 },
        ""GoneGreenlandsGrid_Tile(3)"": { ""profitTimestamp"": 100.5 },
        ""GameStats"": { ""dictionary"": { ""GoldSpent_CashBuildings"": 500, ""GoldSpent_CashExchange"": 200 } },
        ""GameState"": { ""dictionary"": { ""Level"": 120 } },
        ""FestivalSystemManager"": { ""FestivalDirector"": { ""CurrentFestival"": { ""CurrentPhase"": { ""FestivalActivities"": [
            { ""FestivalActivityBaseKey"": ""funFairFestival1_building_intro"" }, { ""FestivalActivityBaseKey"": ""delivery"" }, {} ] } } } }
    }";

    private static Dictionary<string, object> Dict(object o)
    {
        // Casts a parsed JSON object node and throws if the node is not a Dictionary<string,
        // object>.
        return (Dictionary<string, object>)o;
    }

    [Fact]
    public void OldSaveIsMigratedOnceThroughEveryVersion()
    {
        WriteSave(StorageLifecycle.Game, OldSave);

        Assert.Equal(5, Migrator.Migrate().Count);

        var root = Storage.Get(StorageLifecycle.Game).Root;
        var tile = Dict(root["GoneGreenlandsGrid_Tile(3)"]);
        Assert.False(tile.ContainsKey("profitTimestamp"));
        // The time keeps its distance from now, moved onto the game clock: the saved start makes
        // the game clock read far beyond the wall clock's seconds.
        Assert.True((double)tile["profitTime"] > 1000.0);

        var stats = Dict(Dict(root["GameStats"])["dictionary"]);
        // Gold spent on cash buildings moves to a new key as 500 minus the 200 spent on cash
        // exchange, giving 300; the old key is removed, and the new key sits inside the
        // dictionary, not beside it.
        Assert.Equal(300L, System.Convert.ToInt64(stats["GoldSpent_CashBuildings2"]));
        Assert.False(stats.ContainsKey("GoldSpent_CashBuildings"));
        Assert.False(Dict(root["GameStats"]).ContainsKey("GoldSpent_CashBuildings2"));

        // Level 120 switches on the generated level system; the next test shows that level 5
        // leaves it off.
        Assert.Equal(true, Dict(Dict(root["GameState"])["dictionary"])["UseGeneratedLevelSystem"]);

        var phase = Dict(Dict(Dict(Dict(root["FestivalSystemManager"])["FestivalDirector"])["CurrentFestival"])["CurrentPhase"]);
        // One of the three festival activities is dropped, leaving 2.
        Assert.Equal(2, ((List<object>)phase["FestivalActivities"]).Count);

        Assert.Equal(false, Dict(root["PELNEZAExpansionCostProperties"])["FeatureEnabled"]);

        // After Storage.Unload a second run finds nothing left to migrate.
        Storage.Unload();
        Assert.Empty(Migrator.Migrate());
    }

    [Fact]
    public void LowLevelKeepsTheOldLevelSystemAndANewGameMigratesNothing()
    {
        WriteSave(StorageLifecycle.Game, @"{ ""GameState"": { ""dictionary"": { ""Level"": 5 } } }");
        Migrator.Migrate();
        Assert.Equal(false, Dict(Dict(Storage.Get(StorageLifecycle.Game).Root["GameState"])["dictionary"])["UseGeneratedLevelSystem"]);

        // Empty game and forever saves need no step, and no expansion cost entry is added.
        WriteSave(StorageLifecycle.Game, "{}");
        WriteSave(StorageLifecycle.Forever, "{}");
        Assert.Empty(Migrator.Migrate());
        Assert.False(Storage.Get(StorageLifecycle.Game).Root.ContainsKey("PELNEZAExpansionCostProperties"));
    }

    [Fact]
    public void APlayerAboveTheLevelTableStartsTwiceWithAFullLevelBar()
    {
        WriteSave(StorageLifecycle.Game, @"{ ""GameState"": { ""dictionary"": { ""Level"": 130 } } }");
        // Each run restarts, adds PELNEZAFirst and rebuilds the scene; level 130 must stay 130
        // with a full XP bar on both starts.
        for (int run = 0; run < 2; run++)
        {
            Restart();
            new UnityEngine.GameObject("First").AddComponent<PELNEZAFirst>();
            GameScene.Build();
            UnityEngine.PlayerLoop.Step(0.1f);
            Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<HUDView>().GetComponentsInChildren<UnityEngine.UI.Slider>(true).Single(s => s.name == "_xpBar").value);
            Assert.Equal(130, IXBERO.Core.SingletonMonobehaviour<PELNEZAGameState>.Instance.Level);
            UnityEngine.PlayerLoop.Quit();
        }
    }
}
