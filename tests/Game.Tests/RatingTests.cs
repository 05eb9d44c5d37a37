/*
 * Tests when the rating request asks the player for a rating. The constructor starts the ad
 * services, a scheduler and a rating request manager registered with the service locator, then
 * steps a frame. Raise sends trigger events through the messenger. PassGameSeconds runs the game
 * clock fast so that timed checks fire. The popup's texts are read in child order.
 */
using System.Linq;
using System.Threading;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using PELNEZA;
using UnityEngine;
using Xunit;
using Flag = PELNEZAInterestingRatingTriggerEventType;

public class RatingTests : GameTest
{
    public RatingTests()
    {
        AdsTests.StartServices();
        new GameObject("Scheduler").AddComponent<Scheduler>();
        var services = new GameObject("Services").AddComponent<PELNEZAGameServiceLocatorRegisterer>();
        // Registered by hand, so the triggers reach this manager through IRatingRequestManager.
        ServiceLocator.RegisterServiceObject<IRatingRequestManager>(new PELNEZARatingRequestManager(services, new NativeBindings()));
        PlayerLoop.Step(0.1f);
    }

    private static PopupManager Popups
    {
        get { return SingletonMonobehaviour<PopupManager>.Instance; }
    }

    private static string[] Texts
    {
        get { return Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>().Select(t => t.TextField.text).ToArray(); }
    }

    private static void Raise(Flag flag)
    {
        ServiceLocator.Find<Messenger>().Invoke(new InterestingRatingTriggerEvent<Flag>(flag));
    }

    /// <summary>
    /// Lets about the given game seconds pass (fewer than the flags' time-outs), then steps a frame.
    /// </summary>
    private static void PassGameSeconds(int seconds)
    {
        // Thread.Sleep takes milliseconds, so with the time scale at 1000 each real millisecond is
        // about one game second; 30 gives about 30 game seconds.
        Timing.SetTimeScale(1000, 1);
        Thread.Sleep(seconds);
        Timing.SetTimeScale(1, 1);
        PlayerLoop.Step(0.1f);
    }

    [Fact]
    public void TheThirdClaimedAwardAsksForARatingOnceAndYesOpensTheStore()
    {
        Assert.Same(SingletonMonobehaviour<Scheduler>.Instance, ServiceLocator.Find<IScheduler>());
        // Two award claims and a spend do not ask for a rating yet.
        Raise(Flag.ClaimedAchievementAward);
        Raise(Flag.ClaimedAchievementAward);
        Raise(Flag.SpendCurrencies);
        PassGameSeconds(30);
        Assert.Null(Popups.CurrentPopup);

        // The third claim asks, but only after some game seconds have passed, not on the next
        // frame.
        Raise(Flag.ClaimedAchievementAward);
        PlayerLoop.Step(0.1f);
        Assert.Null(Popups.CurrentPopup);
        PassGameSeconds(15);

        Assert.Equal(new[] { "We appreciate your feedback", "Do you like playing Island Game?", "Yes!", "Not really" }, Texts);
        ((GenericPopupState)Popups.CurrentPopup).GreenButton();
        Assert.Equal("Thank you!", Texts[0]);
        ((GenericPopupState)Popups.CurrentPopup).GreenButton();
        Assert.Null(Popups.CurrentPopup);
        Assert.Contains("[Native stand-in] No app store here: the store page of island.game stays closed.", Debug.Messages);

        // Once the player has been asked, a later trigger does not ask again.
        Raise(Flag.LevelUp);
        PassGameSeconds(15);
        Assert.Null(Popups.CurrentPopup);
    }

    [Fact]
    public void SpendingAfterAPurchaseAsksForARatingAndNotReallyAsksForFeedback()
    {
        // A purchase followed by a spend also asks for a rating.
        Raise(Flag.IAPPurchase);
        Raise(Flag.SpendCurrencies);
        PassGameSeconds(15);

        ((GenericPopupState)Popups.CurrentPopup).RedButton();

        Assert.Equal(new[] { "Sorry to hear that", "Tell us what we can do better at feedback@gamestudio.example", "Will do", "No, thanks" }, Texts);
    }
}
