using System;
using System.Collections.Generic;
using IXBERO.Core;

namespace LanvoRix
{
	/// <summary>
	/// A repeating action on the wall clock, run by <see cref="TimerManager"/> until cancelled.
	/// </summary>
	public class Timer
	{
		internal DateTime Next;
		internal TimeSpan Interval;
		internal Action Action;
		internal bool Cancelled;

		public void Cancel()
		{
			Cancelled = true;
		}
	}

	/// <summary>
	/// Runs clock timers from the frame loop: a timer's action runs on the first frame at or after
	/// its time, then every interval after that.
	/// </summary>
	public class TimerManager : SingletonMonobehaviour<TimerManager>
	{
		readonly List<Timer> _timers = new List<Timer>();

		public Timer CreateClockTimer(DateTime first, TimeSpan interval, Action action)
		{
			var timer = new Timer { Next = first, Interval = interval, Action = action };
			_timers.Add(timer);
			return timer;
		}

		void Update()
		{
			foreach (var timer in _timers.ToArray())
			{
				if (timer.Cancelled || DateTime.UtcNow < timer.Next)
					continue;
				timer.Next = DateTime.UtcNow + timer.Interval;
				timer.Action();
			}

			_timers.RemoveAll(timer => timer.Cancelled);
		}
	}
}
