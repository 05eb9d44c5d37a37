namespace IXBERO.Scheduling
{
	using System;
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// Runs routines that yield absolute game times (see <see cref="Timing.GameTime"/>) to wait
	/// until then, null to wait a frame, or a nested routine to run it first.
	/// </summary>
	public interface IScheduler
	{
		void StartRoutine(IEnumerator routine, GameObject owner);

		void StopRoutine(IEnumerator routine);

		void ExecuteNextFrame(GameObject owner, Action action);
	}
}
