namespace IXBERO.Scheduling
{
	using System;
	using System.Collections;
	using IXBERO.Core;
	using UnityEngine;

	/// <summary>
	/// The scheduler registered at start: it hands each call to the scene's <see cref="Scheduler"/>,
	/// which the engine steps every frame.
	/// </summary>
	public class UnityScheduler : IScheduler
	{
		public void StartRoutine(IEnumerator routine, GameObject owner)
		{
			SingletonMonobehaviour<Scheduler>.Instance.StartRoutine(routine, owner);
		}

		public void StopRoutine(IEnumerator routine)
		{
			SingletonMonobehaviour<Scheduler>.Instance.StopRoutine(routine);
		}

		public void ExecuteNextFrame(GameObject owner, Action action)
		{
			SingletonMonobehaviour<Scheduler>.Instance.ExecuteNextFrame(owner, action);
		}
	}
}
