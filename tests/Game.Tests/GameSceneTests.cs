/*
 * Checks game-scene services: the start from the Welcome scene into Game, play-time counting with
 * its analytics, spending only what the balance covers, and daily rewards with their streaks. Each
 * test creates just the components it needs on new GameObjects and steps the player loop to run
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameSceneTests : GameTest
{
    private static PELNEZAGameState GameState
    {
        get { return SingletonMonobehaviour<PELNEZAGameState>.Instance; }
    }

    private static PopupManager Popups
    {
        get { return SingletonMonobehaviour<PopupManager>.Instance; }
    }

    [Fact]
    public void StartGoesFromTheWelcomeSceneToTheGameScene()
    {
        // One step with the First and welcome components present requests Welcome, then Game.
        new GameObject("First").AddComponent<PELNEZAFirst>();
        SceneManager.Activate("Welcome");
        new GameObject("Welcome").AddComponent<PELNEZA.WelcomeSceneController>();

        PlayerLoop.Step(0.1f);

        Assert.Equal(new[] { "Welcome", "Game" }, SceneManager.Requested);
    }

    [Fact]
    public void PlayTimeCountsMinutesAndOneFiveMinuteSession()
    {
        new GameObject("GameStats").AddComponent<PELNEZAGameStats>();
        var changes = new List<string>();
        GameState.ValueChangedEvent += (key, oldValue, newValue) => changes.Add(key + "=" + newValue);

        // 6 × 60 + 5 = 365 one-second steps: 6 whole minutes and one five-minute session, with
        // analytics at minute 1 and minute 5.
        for (int i = 0; i < 6 * 60 + 5; i++)
            PlayerLoop.Step(1f);

        Assert.Equal(6L, GameState.TotalMinutesPlayed);
        Assert.Equal(1L, GameState.TotalFiveMinuteSessions);
        Assert.Equal(6, GameState.MinutesPlayedInThisSession);
        Assert.Contains("TotalFiveMinuteSessions=1", changes);
        Assert.Equal(new[] { "[Analytics] session_length_1", "[Analytics] session_length_5", "[Analytics] conversion_session1_5min" },
            Debug.Messages.Where(m => m.StartsWith("[Analytics]")));
    }

    [Fact]
    public void SpendingTakesThePriceOnlyWhenItIsThere()
    {
        GameState.EarnCurrencies(new Currencies("Cash", 100), null);
        var results = new List<bool>();

        // 150 is more than the 100 held, so the spend is refused and its callback gets false; 60
        // is then taken, leaving 40.
        Assert.False(GameState.SpendCurrencies(new Currencies("Cash", 150), (ok, spent) => results.Add(ok)));
        Assert.True(GameState.SpendCurrencies(new Currencies("Cash", 60), (ok, spent) => results.Add(ok)));

        Assert.Equal(new[] { false, true }, results);
        Assert.Equal(40m, GameState.Balance.GetValue("Cash"));
    }

    [Fact]
    public void DailyRewardIsOfferedAndCollectedOncePerDay()
    {
        new GameObject("DailyRewards").AddComponent<DailyRewardsManager>();
        PlayerLoop.Step(0.1f);
        var popup = Assert.IsType<DailyRewardPopupState>(Popups.CurrentPopup);

        // A second Collect on the same day adds nothing: 100 cash in all.
        popup.Collect();
        popup.Collect();
        popup.ClosePopup();

        Assert.Equal(100m, GameState.Balance.GetValue("Cash"));
        Assert.False(DailyRewardsManager.Instance.CanCollect);
    }

    [Fact]
    public void DailyRewardStreakGrowsOnConsecutiveDaysAndRestartsAfterAGap()
    {
        var rewards = Storage.Get(StorageLifecycle.Game).GetDictionary("DailyRewards");
        // Whole days counted since DateTime's epoch, matching the LastCollectDay value that is
        // stored.
        var today = DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay;
        rewards["LastCollectDay"] = today - 1;
        rewards["Streak"] = 3L;
        Singleton<PELNEZASettings>.Instance.SoundEffectsEnabled = false;

        // A streak continuing from yesterday pays 400 cash, against 100 for a first collection.
        // With sound effects off, nothing is played.
        DailyRewardsManager.Instance.Collect();
        Assert.Equal(400m, GameState.Balance.GetValue("Cash"));
        Assert.Empty(SingletonMonobehaviour<PELNEZAAudioManager>.Instance.GetComponent<AudioSource>().Played);

        // A two-day gap restarts the streak at 1.
        rewards["LastCollectDay"] = today - 2;
        Assert.Equal(1, DailyRewardsManager.Instance.StreakIfCollectedToday);
    }
}
