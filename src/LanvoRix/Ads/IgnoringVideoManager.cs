/*
 * Implements the video manager callbacks as no-ops, so a provider can report events with no
 * listener attached.
 */
using UnityEngine;

namespace LanvoRix.Ads
{	
	public class IgnoringVideoManager : IVideoManager
	{
		public void OnVideoAvailabilityChanged(IVideoProvider provider, bool available) {}
		public void OnVideoWillAppear(IVideoProvider provider) {}
		public void OnVideoCompleted(IVideoProvider provider, bool fullView, string reward, bool clicked) {}
		public void OnVideoFailed(IVideoProvider provider) {}
	}
}
