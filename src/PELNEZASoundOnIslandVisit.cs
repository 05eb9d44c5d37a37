/*
 * Plays the clip when the component starts while the world map is hidden, and again each time the
 * map becomes hidden. It subscribes to the controller's visibility event in Start and removes the
 * handler in OnDestroy. With no controller available, nothing ever plays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IXBERO;
using IXBERO.Core;
using Random = UnityEngine.Random;

public class PELNEZASoundOnIslandVisit : PELNEZASoundOnEvent {
	protected override void Start() {
		base.Start();

		var worldMapController = WorldMapController.InstanceIfAvailable; 
		if (worldMapController != null) {
			worldMapController.WorldMapVisibilityEvent += OnWorldMapVisibility;

			if (!worldMapController.IsWorldMapVisible) {
				PlaySound();
			}
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		
		var worldMapController = WorldMapController.InstanceIfAvailable; 
		if (worldMapController != null) {
			// Removing the handler keeps the controller from calling into this destroyed
			// component.
			worldMapController.WorldMapVisibilityEvent -= OnWorldMapVisibility;
		}
	}

	private void OnWorldMapVisibility(bool visible, bool isVisiting) {
		// Only hiding triggers the sound; isVisiting is ignored.
		if (!visible) {
			PlaySound();
		}
	}
}
