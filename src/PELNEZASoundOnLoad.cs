/*
 * Plays the configured clip once, after its delay, when the component starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IXBERO;
using IXBERO.Core;
using Random = UnityEngine.Random;

public class PELNEZASoundOnLoad : PELNEZASoundOnEvent {

	protected override void Start() {
		base.Start();
		PlaySound();
	}
}
