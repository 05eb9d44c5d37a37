/*
 * Runs iterator routines on Timing's game clock, each tied to a GameObject that must stay alive. A
 * routine may yield another IEnumerator to run it as a nested step, a number to sleep until that
 * absolute game time, or anything else to wait one frame. StartRoutine steps a routine at once and
 * Update steps every routine each frame; the registry is static, so all scheduler instances share
 * it.
 */
namespace IXBERO.Scheduling
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using IXBERO.Core;
	using UnityEngine;

	/// <summary>
	/// The scene's scheduler: steps its routines every frame while their owner lives.
	/// </summary>
	public class Scheduler : SingletonMonobehaviour<Scheduler>, IScheduler
	{
		class Routine
		{
			/// <summary>
			/// Nested routines, with the innermost on top; the outer routine finishes when the
			/// stack is empty.
			/// </summary>
			public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
			public GameObject Owner;
			/// <summary>
			/// An absolute game time, not a duration; it starts at negative infinity, so a new
			/// routine never sleeps.
			/// </summary>
			public double WakeTime = double.NegativeInfinity;
			/// <summary>
			/// The frame in which the routine yielded a non-number; the routine resumes only on a
			/// later frame.
			/// </summary>
			public int WaitFrame = -1;
		}

		/// <summary>
		/// Keyed by the routine passed to StartRoutine, so StopRoutine and TimeLeft need that same
		/// object.
		/// </summary>
		static readonly Dictionary<IEnumerator, Routine> _routines = new Dictionary<IEnumerator, Routine>();

		/// <summary>
		/// Game seconds until the routine's current wait ends; 0 when it is not waiting for a time.
		/// </summary>
		public static double TimeLeft(IEnumerator routine)
		{
			Routine state;
			if (!_routines.TryGetValue(routine, out state))
				return 0;
			// A routine that has never slept has WakeTime at negative infinity and gives 0.
			return Math.Max(0, state.WakeTime - Timing.GameTime);
		}

		public void StartRoutine(IEnumerator routine, GameObject owner)
		{
			var state = new Routine { Owner = owner };
			state.Stack.Push(routine);
			_routines[routine] = state;
			// Runs the routine up to its first real wait within this call.
			Step(routine, state);
		}

		public void StopRoutine(IEnumerator routine)
		{
			if (routine != null)
				_routines.Remove(routine);
		}

		public void ExecuteNextFrame(GameObject owner, Action action)
		{
			StartRoutine(NextFrame(action), owner);
		}

		static IEnumerator NextFrame(Action action)
		{
			yield return null;
			action();
		}

		void Update()
		{
			// Iterates a copy, so routines may start or stop during a step; ContainsKey skips any
			// routine stopped earlier in the same pass.
			foreach (var pair in new List<KeyValuePair<IEnumerator, Routine>>(_routines))
			{
				if (_routines.ContainsKey(pair.Key))
					Step(pair.Key, pair.Value);
			}
		}

		static void Step(IEnumerator routine, Routine state)
		{
			while (true)
			{
				// A destroyed owner compares equal to null through Unity's overload, so its
				// routine is dropped.
				if (state.Owner == null)
				{
					_routines.Remove(routine);
					return;
				}

				// While either wait is still pending, this step ends here.
				if (state.WaitFrame == Time.frameCount || Timing.GameTime < state.WakeTime)
					return;

				var top = state.Stack.Peek();
				if (!top.MoveNext())
				{
					state.Stack.Pop();
					if (state.Stack.Count == 0)
					{
						_routines.Remove(routine);
						return;
					}
					// A finished nested routine hands control back to its parent at once, within
					// the same step.
					continue;
				}

				var current = top.Current;
				// Yielding 120.0, for example, sleeps until game time 120, whatever the current
				// time is.
				if (current is IEnumerator)
					state.Stack.Push((IEnumerator)current);
				else if (current is double || current is float || current is int || current is long)
					state.WakeTime = Convert.ToDouble(current);
				else
					state.WaitFrame = Time.frameCount;
			}
		}
	}
}
