using System;
using System.Collections.Generic;

namespace LanvoRix
{
	/// <summary>
	/// The game's platform services as the library code finds them: its web service, the settings
	/// that service hands out, and the providers (ads, trackers) of each kind.
	/// </summary>
	public interface IGameInterface
	{
		bool IsWebServiceAvailable();

		void ForcePullRequest();

		void RegisterPullRequestCompletedHandler(Action handler);

		Dictionary<string, object> GetServerSettings();

		IEnumerable<T> GetProviders<T>();
	}
}
