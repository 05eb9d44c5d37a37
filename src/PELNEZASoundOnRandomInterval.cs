/*
 * Repeatedly waits a random time between the two intervals and then plays the clip, until the
 * limits are found invalid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IXBERO;
using IXBERO.Core;
using Random = UnityEngine.Random;
using System.Collections;

public class PELNEZASoundOnRandomInterval : PELNEZASoundOnEvent {
	[SerializeField]
	private float minimumInterval = 10.0f;
	[SerializeField]
	private float maximumInterval = 10.0f;

	protected override void Start() {
		base.Start();

		StartCoroutine(RandomIntervalCoroutine());
	}


	private IEnumerator RandomIntervalCoroutine() {
		while (true) {
			// Both checks run on every pass, so a limit made invalid later also ends the loop
			// after logging.
			if (minimumInterval < 0) {
				Debug.LogError("Minimum interval can't be smaller than zero.");
				yield break;
			}

			if (maximumInterval < minimumInterval) {
				Debug.LogError("Maximum interval can't be smaller than minimum interval.");
				yield break;
			}

			// With a minimum of 5 and a maximum of 15, each wait lasts 5 to 15 seconds. PlaySound
			// is not awaited, so the next wait starts at once and the clip's own delay only shifts
			// each play.
			var interval = Random.Range(minimumInterval, maximumInterval);
			yield return new WaitForSeconds(interval);
			PlaySound();
		}
	}
}
