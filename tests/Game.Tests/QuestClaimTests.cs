/*
 * Tests claiming quest levels from the rows of the quest popup. BuildHouses pays for houses and
 * places them along row 2, three cells apart, then waits while the quest progress updates. OpenRow
 * reopens the popup on every call, so the row shows the current state. Part finds a named child of
 * a row.
 */
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Claiming the levels of a quest from its row in the quest popup of the game scene.
/// </summary>
public class QuestClaimTests : GameSceneTest
{
    /// <summary>
    /// Counts the houses built so far, so each new one goes three cells further along.
    /// </summary>
    private int _houses;

    private static void Wait(float seconds)
    {
        // Steps 0.1-second frames until the time is covered; because the float sum rounds, 1.1
        // seconds takes 11 or 12 steps.
        for (float t = 0; t < seconds; t += 0.1f)
            PlayerLoop.Step(0.1f);
    }

    private void BuildHouses(int count)
    {
        // 100 cash and 10 gold for each house.
        GameState.EarnCurrencies(new Currencies("Cash", 100 * count) + new Currencies("Gold", 10 * count), null);
        for (int i = 0; i < count; i++)
            Island.Builder.Build(Island.Builder.GetPrefab("House"), new GridIndex(2 + 3 * _houses++, 2), false, true);
        Wait(1.1f);
    }

    private static QuestItem OpenRow(string quest)
    {
        Popups.CloseRecursive();
        Popups.RequestPopup(new QuestPopupRequest(false));
        var state = (QuestPopupState)Popups.CurrentPopup;
        int index = state.Quests.FindIndex(q => q.Identifier == quest);
        // Null when the quest is no longer listed, as after its last level has been claimed.
        return index < 0 ? null : ((QuestPopupView)state.View).Items[index];
    }

    private static T Part<T>(QuestItem row, string name) where T : Component
    {
        // Instantiated children carry a (Clone) suffix, which is stripped before the names are
        // compared; passing true includes inactive children, such as a hidden button.
        return row.GetComponentsInChildren<T>(true).Single(c => c.name.Replace("(Clone)", "") == name);
    }

    [Fact]
    public void LevelsReachedTogetherAreClaimedInTurnAndTheQuestsRewardComesWithTheLast()
    {
        BuildHouses(3);
        var cash = GameState.Balance.GetValue("Cash");
        var gold = GameState.Balance.GetValue("Gold");

        // Three houses reach two levels at once, and the first claim pays only the first level's
        // 100 cash.
        OpenRow("build_houses").OnClaimRewardClicked();
        Wait(1.5f);
        Assert.Equal(cash + 100, GameState.Balance.GetValue("Cash"));
        Assert.Equal(gold, GameState.Balance.GetValue("Gold"));

        OpenRow("build_houses").OnClaimRewardClicked();
        Wait(1.5f);
        // The second claim adds 300 cash, making cash + 400 in all, together with the quest's 5
        // gold.
        Assert.Equal(cash + 400, GameState.Balance.GetValue("Cash"));
        Assert.Equal(gold + 5, GameState.Balance.GetValue("Gold"));
        Assert.Null(OpenRow("build_houses"));
    }

    [Fact]
    public void AClaimedRowMovesOnToTheNextLevelAndShowsTheQuestDoneAfterTheLast()
    {
        BuildHouses(1);
        var row = OpenRow("build_houses");
        row.OnClaimRewardClicked();
        Wait(8f);
        Assert.Equal("1 / 3", Part<Text>(row, "_progressLabel").text);
        Assert.False(Part<Transform>(row, "_claimRewardButton").gameObject.activeSelf);

        BuildHouses(2);
        Assert.True(Part<Transform>(row, "_claimRewardButton").gameObject.activeSelf);
        row.OnClaimRewardClicked();
        Wait(8f);

        Assert.False(Part<Transform>(row, "_claimRewardButton").gameObject.activeSelf);
    }
}
