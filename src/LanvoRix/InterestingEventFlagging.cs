using System;
using System.Collections;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Scheduling;

namespace LanvoRix
{
	public enum TimeOutStyle
	{
		/// <summary>All flags of the kind drop once the time-out has passed.</summary>
		FullReset,
		/// <summary>One flag drops for each time-out that has passed.</summary>
		Decrement
	}

	/// <summary>
	/// How long a raised flag counts, in minutes of game time since the last one was raised; 0
	/// keeps it only while its own raise is handled.
	/// </summary>
	public class TimeOutInfo
	{
		public TimeOutInfo(int timeOutMinutes, TimeOutStyle style)
		{
			TimeOutMinutes = timeOutMinutes;
			Style = style;
		}

		public int TimeOutMinutes { get; private set; }

		public TimeOutStyle Style { get; private set; }
	}

	/// <summary>
	/// Counts the interesting moments (flags) of kind T that arrive through the messenger as
	/// <see cref="InterestingRatingTriggerEvent{T}"/>; a subclass decides in HandleFlagAdd when
	/// they are worth a rating request, which <see cref="DelayedNotice"/> makes on the scheduler.
	/// A kind without time-out info keeps its flags.
	/// </summary>
	public abstract class InterestingEventFlagging<T>
	{
		protected readonly Dictionary<T, TimeOutInfo> _timeOutInfo = new Dictionary<T, TimeOutInfo>();

		readonly Dictionary<T, int> _flags = new Dictionary<T, int>();
		readonly Dictionary<T, double> _raisedAt = new Dictionary<T, double>();
		readonly Scheduler _scheduler;
		readonly IRatingRequestManager _ratingRequestManager;

		protected InterestingEventFlagging(Messenger messenger, Scheduler scheduler, IRatingRequestManager ratingRequestManager)
		{
			_scheduler = scheduler;
			_ratingRequestManager = ratingRequestManager;
			messenger.AddListener<InterestingRatingTriggerEvent<T>>(OnTriggerEvent);
		}

		void OnTriggerEvent(InterestingRatingTriggerEvent<T> triggerEvent)
		{
			var eventType = triggerEvent.EventType;
			_flags[eventType] = FlagsRaised(eventType) + 1;
			_raisedAt[eventType] = Timing.GameTime;
			HandleFlagAdd(eventType);

			TimeOutInfo info;
			if (_timeOutInfo.TryGetValue(eventType, out info) && info.TimeOutMinutes <= 0)
				_flags[eventType] = 0;
		}

		protected abstract void HandleFlagAdd(T eventType);

		protected bool FlagRaised(T eventType)
		{
			return FlagsRaised(eventType) > 0;
		}

		/// <summary>
		/// How many flags of the kind count now, after dropping those whose time-out has passed.
		/// </summary>
		protected int FlagsRaised(T eventType)
		{
			int count;
			TimeOutInfo info;
			if (!_flags.TryGetValue(eventType, out count) || !_timeOutInfo.TryGetValue(eventType, out info) || info.TimeOutMinutes <= 0)
				return count;

			var timeOut = info.TimeOutMinutes * 60.0;
			var passed = (int)((Timing.GameTime - _raisedAt[eventType]) / timeOut);
			if (passed > 0)
			{
				count = info.Style == TimeOutStyle.FullReset ? 0 : Math.Max(0, count - passed);
				_flags[eventType] = count;
				_raisedAt[eventType] += passed * timeOut;
			}

			return count;
		}

		/// <summary>
		/// Asks the rating request manager for a rating after this many seconds of game time.
		/// </summary>
		protected void DelayedNotice(double seconds)
		{
			_scheduler.StartRoutine(Notice(seconds), _scheduler.gameObject);
		}

		IEnumerator Notice(double seconds)
		{
			yield return Timing.GameTime + seconds;
			_ratingRequestManager.RequestRating();
		}
	}
}
