/*
 * Checks the local notifications that the game hands to the scheduler plug-in when it goes to the
 * background or quits: shop profit, come-back, daily reward and festival phase. Each test builds
 * its state with the festival base class helpers, calls Pause, then reads
 * LocalNotificationScheduler.Scheduled, looking each notification up by its id. Coming back from
 * the background empties that list. Dispose cancels everything, so no scheduled entry carries over
 * into the next test.
 */
using System;
using System.Linq;
using IXBERO.Core;
using net.obnevex.localnotificationscheduler;
using PELNEZAEnums;
using PELNEZAFestivalSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The local notifications that the game scene schedules with the plug-in when it goes to the
/// background.
/// </summary>
public class NotificationTests : FestivalTest, IDisposable
{
    /// <summary>
    /// The plug-in keeps what was scheduled beyond the game, so the next test finds it empty.
    /// </summary>
    public new void Dispose()
    {
        LocalNotificationScheduler.cancelAllNotifications();
        base.Dispose();
    }

    /// <summary>
    /// Returns the one scheduled entry with the given id, or null when there is none. The festival
    /// phase notifications carry no id, so passing null finds them. SingleOrDefault throws if two
    /// entries share the id, so a duplicate schedule fails the test.
    /// </summary>
    private static LocalNotificationScheduler.Notification Scheduled(NotificationId? id)
    {
        return LocalNotificationScheduler.Scheduled.SingleOrDefault(n => n.Id == (int?)id);
    }

    /// <summary>
    /// Sends the game to the background or back; the game saves when it goes, which needs the
    /// storage that the first scene starts.
    /// </summary>
    internal static void Pause(bool paused)
    {
        StorageController.Initialize();
        PlayerLoop.Pause(paused);
    }

    /// <summary>
    /// Lets the whole construction time pass, so the shop is finished and already producing when
    /// the test goes on.
    /// </summary>
    private CommercialFestivalBuilding BuildShop(int u, int v)
    {
        var shop = Build<CommercialFestivalBuilding>("Shop", u, v);
        Pass(shop.constructionTime);
        return shop;
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheShopsProfitAComeBackAndTheFestivalPhasesNotificationsAndComingBackCancelsThem()
    {
        var shop = BuildShop(3, 3);
        Pass(10);

        Pause(true);

        var profit = Scheduled(NotificationId.CommercialBuildingsReady);
        // Ten seconds passed after the shop was finished, so about ProfitTime - 10 seconds remain;
        // the range leaves room for the frames stepped in between.
        Assert.InRange(profit.Seconds, shop.ProfitTime - 20, shop.ProfitTime - 9);
        Assert.Equal("Your shops have made a profit. Come and collect it!", profit.Description);
        Assert.Equal(Application.productName, profit.Title);
        // 86400 seconds is one day.
        Assert.Equal(86400, Scheduled(NotificationId.ComeBack).Seconds);
        // Nothing was collected in this test, so no daily reward notification is scheduled.
        Assert.Null(Scheduled(NotificationId.DailyRewards));
        var festival = Scheduled(null);
        // The festival phase started with the test, before the construction time and the ten
        // seconds passed. Its notification therefore lands a day minus those seconds ahead, give
        // or take one second.
        Assert.InRange(festival.Seconds, 86400 - shop.constructionTime - 11, 86400 - shop.constructionTime - 9);
        Assert.Equal("The fun fair is waiting: place its park on your island!", festival.Description);

        // Coming back cancels every scheduled notification, not only the ones checked above.
        Pause(false);
        Assert.Empty(LocalNotificationScheduler.Scheduled);
    }

    [Fact]
    public void AShopsProfitIsScheduledFromTheBackgroundOfAVisitAndAtTheSpeedEffectsPaceOnlyTillItEnds()
    {
        var shop = BuildShop(3, 3);
        SingletonMonobehaviour<PELNEZAAdEffectManager>.Instance.CreateEffect<TimeAdEffect>(10);
        SingletonMonobehaviour<PELNEZAVisitingIslandsManager>.Instance.Visit(new VisitingPlayer { InstallUuid = "p1", Name = "Ann" });

        // With ProfitTime P, the ten boosted seconds cover twenty seconds of profit and the
        // remaining P - 20 run at the plain pace. The notification therefore lands near 10 + (P -
        // 20) = P - 10 seconds ahead, even though the game is on a visit.
        Pause(true);

        // Twice as fast for the effect's ten seconds, then at the plain pace.
        Assert.InRange(Scheduled(NotificationId.CommercialBuildingsReady).Seconds, shop.ProfitTime - 12, shop.ProfitTime - 8);
    }

    [Fact]
    public void NoProfitIsScheduledForAShopUnderConstructionWithItsProfitReadyOrProducingForTheFestival()
    {
        // Three shops, each ruled out for a different reason: one with its profit waiting, one
        // producing for the festival, and one still under construction.
        BuildPark();
        var ready = BuildShop(6, 6);
        // Passing the whole profit time leaves this shop's profit ready and uncollected.
        Pass(ready.ProfitTime);
        Festival.Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Token, 60), null);
        var producer = BuildShop(8, 8);
        Assert.True(producer.ConvertToFestivalBuilding());
        // Its construction time is never passed, so this shop stays under construction.
        Build<CommercialFestivalBuilding>("Shop", 6, 8);

        Pause(true);

        Assert.Null(Scheduled(NotificationId.CommercialBuildingsReady));
    }

    [Fact]
    public void ACollectedDailyRewardSchedulesTheNextForTomorrow()
    {
        SingletonMonobehaviour<DailyRewardsManager>.Instance.Collect();

        Pause(true);

        var now = DateTime.UtcNow;
        // Seconds until the next UTC midnight, plus or minus two for the time the test takes; at
        // 18:00 UTC that is 21600.
        Assert.InRange(Scheduled(NotificationId.DailyRewards).Seconds, (now.Date.AddDays(1) - now).TotalSeconds - 2, (now.Date.AddDays(1) - now).TotalSeconds + 2);
    }

    [Fact]
    public void APhasesNotificationsCountFromItsStartAfterAReloadAndThosePassedAreLeftOut()
    {
        BuildPark();
        // A full day after the park is placed moves the festival into its delivery phase, and the
        // reload restores the game from storage.
        Pass(86400);
        Reload();

        Pause(true);
        Assert.Equal("funFairFestival1_delivery1", Phase);
        // The phase started just now, so its notification is one day ahead, counted from the phase
        // start rather than from the reload.
        Assert.InRange(Scheduled(null).Seconds, 86399, 86401);
        Assert.Equal("One day left to make your delivery to the fun fair!", Scheduled(null).Description);

        // Just over a day later that notification lies in the past, so the next pause leaves it
        // out.
        Pass(86401);
        Pause(true);
        Assert.Null(Scheduled(null));
    }
}

/// <summary>
/// Before the festival of the shipped balance data starts.
/// </summary>
public class PreFestivalNotificationTests : GameTest
{
    [Fact]
    public void QuittingBeforeTheFestivalSchedulesItsPreFestivalNotification()
    {
        // The clock is fixed before the festival starts, so only the pre-festival notification
        // applies; the finally block puts the real clock back.
        PELNEZA.DateTimeWrapper.Clock = () => new DateTime(2026, 11, 30, 0, 0, 0, DateTimeKind.Utc);
        try
        {
            GameScene.Build();
            // One frame lets the scene start up before the quit.
            PlayerLoop.Step(0.1f);
            StorageController.Initialize();

            PlayerLoop.Quit();

            // Quitting schedules notifications just as pausing does; Single fails unless there is
            // exactly one entry without an id.
            var festival = LocalNotificationScheduler.Scheduled.Single(n => n.Id == null);
            // One day, 86400 seconds, after the fixed clock.
            Assert.Equal(86400, festival.Seconds);
            Assert.Equal("The fun fair has come to town! Place its park on your island.", festival.Description);
        }
        finally
        {
            // This class has no Dispose that cancels the plug-in's list, so the list and the clock
            // are reset here, even when an assertion fails.
            LocalNotificationScheduler.cancelAllNotifications();
            PELNEZA.DateTimeWrapper.Clock = () => DateTime.UtcNow;
        }
    }
}
