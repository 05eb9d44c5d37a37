/*
 * Defines an ad manager contract: an availability flag, events for availability changes and
 * finished ads, and ShowVideo with an optional completion callback.
 */
using System;

public delegate void AdAvailabilityHandler(bool available);

public delegate void AdFinishedHandler(bool fullWatch);

public interface IAdsManager {
	event AdAvailabilityHandler AdAvailabilityChangedEvent;
	event AdFinishedHandler FinishedWatchingAdEvent;

	bool AdAvailable { get; }

	void ShowVideo(Action<bool> onCompleted = null);
}
