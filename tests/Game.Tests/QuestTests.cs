/*
 * Covers quests, achievements, XP levels and the balloons that cars carry, all in a freshly built
 * game scene. The constructor builds the scene, steps one frame and closes any popups that opened,
 * so each test starts on the bare island. Wait advances the game in 0.1-second frames, so timed
 * progress and animations get to run. Quest state is read from DependencyTree by identifier. A row
 * is found by matching the quest list of the open popup to the items of its view, which are in the
 * same order.
 */
using System;
using System.Linq;
using Engine.DependencyTree;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    /// <summary>
    /// The scene root returned by GameScene.Build; buildings are placed through its island's
    /// builder.
    /// </summary>
    private readonly CityIsland _city;

    private static PELNEZAGameState GameState { get { return SingletonMonobehaviour<PELNEZAGameState>.Instance; } }
    private static PopupManager Popups { get { return SingletonMonobehaviour<PopupManager>.Instance; } }

    public QuestTests()
    {
        _city = GameScene.Build();
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();
    }

    /// <summary>
    /// Adds frames until their summed time reaches the given seconds.
    /// </summary>
    private static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.1f)
            PlayerLoop.Step(0.1f);
    }

    [Fact]
    public void AnAchievedQuestLevelsRewardIsClaimedOnceFromItsRow()
    {
        // Money for one house.
        GameState.EarnCurrencies(new Currencies("Cash", 100) + new Currencies("Gold", 10), null);
        _city.isometricIsland.Builder.Build(_city.isometricIsland.Builder.GetPrefab("House"), new GridIndex(3, 3), false, true);
        Wait(1.1f);
        Popups.RequestPopup(new QuestPopupRequest(false));
        var row = Row("build_houses");
        var cash = GameState.Balance.GetValue("Cash");

        row.OnClaimRewardClicked();
        Wait(3f);
        // The first claim has settled by now, so this second click must not pay again.
        row.OnClaimRewardClicked();
        Wait(3f);

        // Only the one level's 100 cash arrives.
        Assert.Equal(cash + 100, GameState.Balance.GetValue("Cash"));
        // The level reached is the child quest build_houses_1; the quest as a whole is not
        // achieved after that one level.
        Assert.True(DependencyTree.Instance["build_houses_1"].RewardClaimed);
        Assert.False(DependencyTree.Instance["build_houses"].IsAchieved);
    }

    [Fact]
    public void ADailyQuestIsClaimedOnceADayAndStartsOverTheNextDay()
    {
        var stats = SingletonMonobehaviour<PELNEZAGameStats>.Instance;
        // Two speedups complete the daily quest.
        stats.AddSpeedupExecuted(1);
        stats.AddSpeedupExecuted(1);
        Wait(1.1f);
        Popups.RequestPopup(new QuestPopupRequest(true));
        Row("daily_speedups").OnClaimRewardClicked();
        Wait(3f);
        // The claim is also reported to analytics, which shows up in the logged messages.
        Assert.Contains("[Analytics] quest_reward_claimed_daily_speedups", Debug.Messages);
        Popups.CloseRecursive();
        Popups.RequestPopup(new QuestPopupRequest(true));
        // A claimed daily quest drops out of the list for the rest of that day.
        Assert.DoesNotContain(DependencyTree.Instance["daily_speedups"], ((QuestPopupState)Popups.CurrentPopup).Quests);
        Popups.CloseRecursive();

        // Stores yesterday's day number, which is UTC ticks divided by ticks per day, minus one;
        // the next frame then sees a new day and resets the quest.
        Storage.Get(StorageLifecycle.Game).GetDictionary("DailyQuests")["Day"] = DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay - 1;
        PlayerLoop.Step(0.1f);
        stats.AddSpeedupExecuted(1);
        Wait(1.1f);

        var quest = DependencyTree.Instance["daily_speedups"];
        // After the reset a single speedup counts 1, and the quest is neither claimed nor
        // achieved.
        Assert.False(quest.RewardClaimed);
        Assert.Equal(1, quest.Children[0].ProgressValue);
        Assert.False(quest.IsAchieved);
    }

    [Fact]
    public void AnAchievementLevelReachedByTheStatisticsIsMarkedAndItsRewardClaimedOnce()
    {
        GameState.EarnCurrencies(new Currencies("Cash", 100) + new Currencies("Gold", 10), null);
        // A button outside the scene that watches the Buildings achievement, used to read its
        // mark.
        var button = new GameObject("BuildingsButton").AddComponent<AchievementButton>();
        button.Achievement = PELNEZAEnums.AchievementType.Buildings;
        _city.isometricIsland.Builder.Build(_city.isometricIsland.Builder.GetPrefab("House"), new GridIndex(3, 3), false, true);
        Wait(1.1f);
        var manager = UnityEngine.Object.FindObjectOfType<PELNEZAAchievementManager>();
        var buildings = manager[PELNEZAEnums.AchievementType.Buildings];
        // One house raises the Buildings achievement to level 1.
        Assert.Equal(1, buildings.Level);
        Assert.True(button.GetComponentsInChildren<Transform>(true).Single(t => t.name == "_mark").gameObject.activeSelf);

        var item = new GameObject("Item").AddComponent<AchievementItem>();
        item.UpdateValues(buildings);
        item.OnClaimClicked();
        // A second click adds nothing, and the cleared mark shows the reward was taken.
        item.OnClaimClicked();

        Assert.Equal(100m, GameState.Balance.GetValue("Cash"));
        Assert.False(button.GetComponentsInChildren<Transform>(true).Single(t => t.name == "_mark").gameObject.activeSelf);
        // Saved and restarted, the achievement keeps its level in the rebuilt scene.
        Storage.SaveAll();
        Restart();
        GameScene.Build();
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<PELNEZAAchievementManager>()[PELNEZAEnums.AchievementType.Buildings].Level);
    }

    [Fact]
    public void XPRaisesTheLevelWhosePopupShowsTheBuildingsItUnlocksUpToTheTopLevel()
    {
        // 60 XP reach level 2, and the level-up popup lists the Shop with its marker shown.
        GameState.EarnCurrencies(new Currencies("XP", 60), null);

        Assert.Equal(2, GameState.Level);
        var entries = ((LevelUpPopupView)Popups.CurrentPopup.View).Buildings;
        Assert.Equal(new[] { "LevelUpBuilding:Shop" }, entries.Select(e => e.name));
        Assert.True(entries[0].GetComponentsInChildren<UnityEngine.UI.Image>(true).Single(i => i.name == "_marker").enabled);

        // 5000 more XP reach level 10, the top level.
        GameState.EarnCurrencies(new Currencies("XP", 5000), null);
        Assert.Equal(10, GameState.Level);
        Assert.True(GameState.ReachedMaxLevel);
    }

    [Fact]
    public void CarsCarryTheAdvisorsBalloonOnNewAdviceAndXPBalloonsBelowTheTopLevel()
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000), null);
        // Roads on rows 0 and 2 for u from 0 to 9, paid from the 1000 cash.
        for (int u = 0; u < 10; u++)
            for (int v = 0; v < 4; v += 2)
                _city.isometricIsland.Builder.Build(_city.isometricIsland.Builder.GetPrefab("Road"), new GridIndex(u, v), false, false);
        // Five seconds let cars spawn and take on balloons: exactly one carries the advisor's
        // balloon and one an XP balloon.
        Wait(5.1f);
        var cars = _city.GetComponentsInChildren<Vehicle>();
        var advisor = cars.Select(c => c.Balloon).OfType<AdvisorBalloon>().Single();
        var xp = cars.Select(c => c.Balloon).OfType<XPBalloon>().Single();

        var icon = cars.Single(c => c.Balloon == xp).GetComponentInChildren<BalloonView>();
        UnityEngine.EventSystems.EventSystem.Click(icon.gameObject);
        // Tapping the XP balloon gives its 5 XP.
        Assert.Equal(5m, GameState.Balance.GetValue("XP"));
        UnityEngine.EventSystems.EventSystem.Click(cars.Single(c => c.Balloon == advisor).GetComponentInChildren<BalloonView>().gameObject);
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Popups.CloseRecursive();

        GameState.EarnCurrencies(new Currencies("XP", 5000), null);
        Popups.CloseRecursive();
        // At the top level, ten minutes of driving bring no XP balloon.
        Wait(600f);
        Assert.DoesNotContain(_city.GetComponentsInChildren<Vehicle>(), c => c.Balloon is XPBalloon);
    }

    /// <summary>
    /// Expects the quest to be listed; an index of -1 from FindIndex makes the indexer throw.
    /// </summary>
    private static QuestItem Row(string quest)
    {
        var state = (QuestPopupState)Popups.CurrentPopup;
        return ((QuestPopupView)state.View).Items[state.Quests.FindIndex(q => q.Identifier == quest)];
    }
}
