/*
 * Builds the game scene, gives cash, and lays two rows of road so that cars drive. It then taps
 * the balloon of the one car that carries XP twice, 0.05 s apart, and expects a single payment of
 * 5 XP.
 */
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The balloons that the cars of the game scene carry.
/// </summary>
public class CarBalloonTests : GameTest
{
    [Fact]
    public void ADoubleTapOnAnXPBalloonPaysOnce()
    {
        var city = GameScene.Build();
        PlayerLoop.Step(0.1f);
        SingletonMonobehaviour<PopupManager>.Instance.CloseRecursive();
        var gameState = SingletonMonobehaviour<PELNEZAGameState>.Instance;
        gameState.EarnCurrencies(new Currencies("Cash", 1000), null);
        // Roads go along rows v = 0 and v = 2 for u from 0 to 9.
        for (int u = 0; u < 10; u++)
            for (int v = 0; v < 4; v += 2)
                city.isometricIsland.Builder.Build(city.isometricIsland.Builder.GetPrefab("Road"), new GridIndex(u, v), false, false);
        // 55 steps of 0.1 s make 5.5 s, enough for a car with an XP balloon to appear; Single
        // fails if none or several carry one.
        for (int i = 0; i < 55; i++)
            PlayerLoop.Step(0.1f);
        var car = city.GetComponentsInChildren<Vehicle>().Single(c => c.Balloon is XPBalloon);
        var icon = car.GetComponentInChildren<BalloonView>();

        EventSystem.Click(icon.gameObject);
        PlayerLoop.Step(0.05f);
        EventSystem.Click(icon.gameObject);

        Assert.Equal(5m, gameState.Balance.GetValue("XP"));
    }
}
