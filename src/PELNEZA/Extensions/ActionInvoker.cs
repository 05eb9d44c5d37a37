using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA.Extensions
{
	/// <summary>
	/// Invoke and InvokeRepeating of a behaviour for actions instead of method names: each runs as a
	/// coroutine of the behaviour after its delay, in game time or, with realtime, in real time, until
	/// CancelInvoke of that action or the end of the behaviour.
	/// </summary>
	public static class ActionInvoker
	{
		sealed class Invocation
		{
			public bool Cancelled;
		}

		static readonly Dictionary<KeyValuePair<MonoBehaviour, Action>, List<Invocation>> _invocations =
			new Dictionary<KeyValuePair<MonoBehaviour, Action>, List<Invocation>>();

		public static void Invoke(this MonoBehaviour behaviour, Action action, float time, bool realtime = false)
		{
			Start(behaviour, action, time, -1f, realtime);
		}

		public static void InvokeRepeating(this MonoBehaviour behaviour, Action action, float time, float repeatRate, bool realtime = false)
		{
			Start(behaviour, action, time, repeatRate, realtime);
		}

		public static void CancelInvoke(this MonoBehaviour behaviour, Action action)
		{
			var key = new KeyValuePair<MonoBehaviour, Action>(behaviour, action);
			List<Invocation> invocations;
			if (!_invocations.TryGetValue(key, out invocations))
				return;
			invocations.ForEach(invocation => invocation.Cancelled = true);
			_invocations.Remove(key);
		}

		public static bool IsInvoking(this MonoBehaviour behaviour, Action action)
		{
			return _invocations.ContainsKey(new KeyValuePair<MonoBehaviour, Action>(behaviour, action));
		}

		static void Start(MonoBehaviour behaviour, Action action, float time, float repeatRate, bool realtime)
		{
			var key = new KeyValuePair<MonoBehaviour, Action>(behaviour, action);
			List<Invocation> invocations;
			if (!_invocations.TryGetValue(key, out invocations))
				_invocations[key] = invocations = new List<Invocation>();
			var invocation = new Invocation();
			invocations.Add(invocation);
			behaviour.StartCoroutine(Run(key, invocations, invocation, time, repeatRate, realtime));
		}

		/// <summary>
		/// A negative repeatRate runs the action once.
		/// </summary>
		static IEnumerator Run(KeyValuePair<MonoBehaviour, Action> key, List<Invocation> invocations, Invocation invocation, float wait, float repeatRate,
			bool realtime)
		{
			while (true)
			{
				yield return realtime ? (object)new WaitForSecondsRealtime(wait) : new WaitForSeconds(wait);
				if (invocation.Cancelled)
					yield break;
				if (repeatRate < 0)
				{
					invocations.Remove(invocation);
					if (invocations.Count == 0 && _invocations.TryGetValue(key, out var current) && current == invocations)
						_invocations.Remove(key);
				}

				key.Value();
				if (repeatRate < 0)
					yield break;
				wait = repeatRate;
			}
		}
	}
}
