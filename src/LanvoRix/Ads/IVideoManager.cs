/*
 * Defines the two sides of video ads. A provider initialises with a consent flag, reports a
 * weight, availability and reward currency, and shows videos. A manager receives its availability,
 * appearance, completion and failure callbacks.
 */
using System;

namespace LanvoRix.Ads {
	public interface IVideoManager
	{
		void OnVideoAvailabilityChanged(IVideoProvider provider, Boolean available);
		void OnVideoWillAppear(IVideoProvider provider);
		void OnVideoCompleted(IVideoProvider provider, Boolean fullView, String reward, Boolean clicked);
		void OnVideoFailed(IVideoProvider provider);
	}

	public interface IVideoProvider
	{
		void Init(bool hasConsent);
		int VideoWeight();
		bool IsVideoAvailable();

		string VideoRewardCurrency();
		void ShowVideo();
		void SetVideoManager(IVideoManager manager);
	}
}
