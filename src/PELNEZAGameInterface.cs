using System;
using System.Collections.Generic;
using System.Linq;
using LanvoRix;
using LanvoRix.Ads;
using LanvoRix.Tracking;
using TestAds;

/// <summary>
/// The game's platform services: its ad providers (Vungle, the game's own test videos, AdMob
/// interstitials), its analytics tracker, and the ad settings of its web service. That web service
/// is a stand-in on this machine: always reachable, it hands out no settings, so the defaults hold.
/// </summary>
public class PELNEZAGameInterface : IGameInterface
{
    private readonly Dictionary<string, object> _serverSettings = new Dictionary<string, object>();
    private event Action PullRequestCompleted;
    private object[] _providers;

    public IEnumerable<T> GetProviders<T>()
    {
        if (_providers == null)
        {
            _providers = new object[]
            {
                Singleton<VungleProvider>.Instance, Singleton<Test1VideoProvider>.Instance, Singleton<Test2VideoProvider>.Instance,
                Singleton<AdMobProvider>.Instance, new AnalyticsTracker()
            };
        }

        return _providers.OfType<T>();
    }

    public bool IsWebServiceAvailable()
    {
        return true;
    }

    public void ForcePullRequest()
    {
        PullRequestCompleted?.Invoke();
    }

    public void RegisterPullRequestCompletedHandler(Action handler)
    {
        PullRequestCompleted += handler;
    }

    public Dictionary<string, object> GetServerSettings()
    {
        return _serverSettings;
    }
}
