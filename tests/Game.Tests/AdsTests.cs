/*
 * Tests of the ad and tracking services: video rewards, paid up to a limit that outlives a restart
 * and withheld from a new game; videos shared among weighted providers; interstitials held back by
 * a first delay and then an interval; per-platform settings; tracker log lines; and actions sent
 * to the main thread. Each test starts from a freshly cleared service registry. Time is moved on
 * with PlayerLoop.Step, and results are read from callbacks, events and the strings in
 * Debug.Messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using LanvoRix.Ads;
using LanvoRix.Tracking;
using PELNEZA;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each test of the
    /// class.
    /// </summary>
    public AdsTests()
    {
        StartServices();
    }

    /// <summary>
    /// The services as the game scene registers them, none left from an earlier test.
    /// </summary>
    public static void StartServices()
    {
        ((IDictionary)typeof(ServiceLocator).GetField("_services", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        // The private static _services dictionary is emptied by reflection first, so these
        // registrations are the only ones and none comes from an earlier test in the same process.
        ServiceLocator.RegisterServiceObject(new Messenger());
        ServiceLocator.RegisterServiceObject<IGameInterface>(new PELNEZAGameInterface());
    }

    private static void StartVideoScene()
    {
        new GameObject("Ads").AddComponent<PELNEZACurrentAdsManager>();
        new GameObject("HUDVideos").AddComponent<HUDVideoAdsManager>();
        // One short step is taken before the tests use the managers' Instance properties.
        PlayerLoop.Step(0.1f);
    }

    [Fact]
    public void AVideoRewardIsPaidOncePerVideoAndRefusedAtTheLimit()
    {
        // An old save, past the wait of a new game.
        WriteSave(StorageLifecycle.Forever, "{\"VideoRewards2\":{\"dictionary\":{\"UnlockStartTime\":0}}}");
        StartVideoScene();
        // The 2 is the limit the third ShowAd call meets: two calls are accepted and the third is
        // refused.
        Singleton<VideoRewards2Manager>.Instance.Initialize(TimeSpan.FromDays(1), 2, TimeSpan.Zero, TimeSpan.FromMinutes(10));
        var paid = new List<bool>();
        var changes = 0;
        HUDVideoAdsManager.Instance.AvailabilityChangedEvent += () => changes++;

        Assert.True(HUDVideoAdsManager.Instance.ShowAd((complete, clicked) => paid.Add(complete)));
        Assert.True(HUDVideoAdsManager.Instance.ShowAd((complete, clicked) => paid.Add(complete)));
        Assert.False(HUDVideoAdsManager.Instance.ShowAd((complete, clicked) => paid.Add(complete)));
        // Payments are checked only after this step, so the callbacks may run on the player loop
        // rather than inside ShowAd.
        PlayerLoop.Step(0.1f);

        Assert.Equal(new[] { true, true }, paid);
        // Three calls give just one availability change, not one per video.
        Assert.Equal(1, changes);
        Assert.False(HUDVideoAdsManager.Instance.IsReady);

        // The count is saved and still holds after a restart.
        Storage.SaveAll();
        Restart();
        Assert.False(Singleton<VideoRewards2Manager>.Instance.CanGetVideoRewardNow());
    }

    [Fact]
    public void ANewGameWaitsBeforeItsFirstVideoReward()
    {
        StartVideoScene();

        Assert.True(SingletonMonobehaviour<PELNEZACurrentAdsManager>.Instance.AdAvailable);
        // The callback throws, so the test fails if a new game pays out, even though the ads
        // manager itself reports an ad available.
        Assert.False(HUDVideoAdsManager.Instance.ShowAd((complete, clicked) => throw new InvalidOperationException()));
    }

    [Fact]
    public void VideosGoToTheProvidersInProportionToTheirWeights()
    {
        // Six videos give four for Test1 and two for Test2, interleaved rather than in runs, as
        // the expected order below shows.
        for (var i = 0; i < 6; i++)
            Singleton<PELNEZAVideoManager>.Instance.ShowVideo(null);

        Assert.Equal(new[] { "Test1", "Test2", "Test1", "Test1", "Test2", "Test1" },
            Debug.Messages.Where(m => m.StartsWith("Video: ")).Select(m => m.Substring(7)));
    }

    [Fact]
    public void AnInterstitialWaitsForTheFirstDelayAndThenItsInterval()
    {
        var interstitials = Singleton<PELNEZAInterstitialManager>.Instance;

        // Worked timing: refused at 0 s, shown at 300 s, refused at 599 s, shown at 600 s, so the
        // first delay and the interval are both 300 s here.
        Assert.False(interstitials.ShowInterstitial());
        PlayerLoop.Step(300f);
        Assert.True(interstitials.ShowInterstitial());
        PlayerLoop.Step(299f);
        Assert.False(interstitials.ShowInterstitial());
        PlayerLoop.Step(1f);
        Assert.True(interstitials.ShowInterstitial());
        // Only the two shown interstitials log a line; the refused calls log none.
        Assert.Equal(2, Debug.Messages.Count(m => m.StartsWith("[AdMob stand-in]")));
    }

    [Fact]
    public void ASettingIsReadFromTheRunningPlatformsValues()
    {
        var settings = new PlatformDependentSettings(new List<string> { "appId" });
        // Index 0 of each private per-platform list lines up with "appId", the first key given to
        // the constructor.
        foreach (var (list, value) in new[] { ("_iosValues", "ios"), ("_androidValues", "android"), ("_windowsStoreValues", "wsa") })
            ((List<string>)typeof(PlatformDependentSettings).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(settings))[0] = value;
        // The platform is set back in finally, so a failed assertion cannot leave a mobile
        // platform for later tests.
        try
        {
            Application.platform = RuntimePlatform.IPhonePlayer;
            Assert.Equal("ios", settings.GetSetting("appId"));
            // An ARM build of the Windows store player reads from the store list, not the iOS or
            // Android list.
            Application.platform = RuntimePlatform.WSAPlayerARM;
            Assert.Equal("wsa", settings.GetSetting("appId"));
            Application.platform = RuntimePlatform.Android;
            Assert.Equal("android", settings.GetSetting("appId"));
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    [Fact]
    public void TrackersLogTheGameEventsInEachFormTheyHave()
    {
        Singleton<Trackers>.Instance.Track(new Tutorial("step", "build_house"));
        Singleton<Trackers>.Instance.Track(new AdwordsConversionEvent("id", "label"));

        // Each event appears in its own form: the tutorial event's fields joined with slashes and
        // ending in /0, the conversion ending in /1.0.
        Assert.Equal(new[] { "[Analytics] event Tutorial/step/build_house/0", "[Analytics] conversion id/label/1.0" },
            Debug.Messages.Where(m => m.StartsWith("[Analytics]")));
    }
}

public class AdProviderTests : GameTest
{
    [Fact]
    public void AnActionFromAnotherThreadRunsOnTheMainThread()
    {
        var provider = new GameObject("Provider").AddComponent<AdProviderMonoBehaviour>();
        PlayerLoop.Step(0.1f);
        int? ranOn = null;
        // The action is queued from another thread with a 0.5 s delay; the thread is joined so the
        // queueing has finished before the loop runs.
        var thread = new System.Threading.Thread(() => provider.InvokeOnMainThread(() => ranOn = System.Environment.CurrentManagedThreadId, 0.5f));
        thread.Start();
        thread.Join();

        PlayerLoop.Step(1f);
        // A single 1 s step, though longer than the 0.5 s delay, has not yet run the action.
        Assert.Null(ranOn);
        Assert.True(PlayerLoop.StepUntil(() => ranOn != null, 0.1f, 10));
        // It ran on the test's own thread, the one driving the player loop.
        Assert.Equal(System.Environment.CurrentManagedThreadId, ranOn);
    }
}
