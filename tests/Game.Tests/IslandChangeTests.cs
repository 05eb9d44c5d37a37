/*
 * Checks that the demolition queue belongs to the island on screen: moving between islands through
 * the world map swaps Island.destroyer's list, and finishing a list changes the building count
 * only once per demolished building. Build funds every placement with 1000 cash and 1000 gold so
 * no build is refused, and GoTo opens the world map and clicks the child named after the island.
 */
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class IslandChangeTests : GameSceneTest
{
    private PELNEZABuilding Build(string prefab, int u, int v)
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 1000), null);
        return Island.Builder.Build(Island.Builder.GetPrefab(prefab), new GridIndex(u, v), false, true).GetComponent<PELNEZABuilding>();
    }

    private static void GoTo(Island island)
    {
        Hud.OpenWorldMap();
        EventSystem.Click(WorldMapController.Instance.transform.Find(island.ToString()).gameObject);
    }

    [Fact]
    public void EachIslandKeepsItsOwnDemolitionsAndEachDemolitionCountsOnce()
    {
        var stats = SingletonMonobehaviour<PELNEZAGameStats>.Instance;
        Island.destroyer.DestroyBuilding(Build("House", 3, 3));
        Island.destroyer.DestroyBuilding(Build("Park", 6, 6));
        // BountyBreeze has to be unlocked in the game state before the click can travel there; its
        // own queue starts empty.
        GameState.SetValue(PELNEZAIslandsManager.UnlockedKey(global::Island.BountyBreeze), true);
        GoTo(global::Island.BountyBreeze);
        Assert.Empty(Island.destroyer.DemolishList);
        Build("Park", 6, 6);

        GoTo(global::Island.GoneGreenlands);
        Assert.Equal(new[] { "House", "Park" }, Island.destroyer.DemolishList.Select(b => b.name));
        Island.destroyer.FinishAll();
        // After FinishAll the only park counted is the one still standing on BountyBreeze.
        Assert.Equal(1, stats.NumberOf("Park"));
    }
}
