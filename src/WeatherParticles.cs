/*
 * Drives precipitation particle layers under an orthographic camera. Awake finds the camera, stops
 * emission and sets the layers' sorting order. Update pins the object to the top edge of the view
 * and scales it and the particle start size with zoom. PrecipitationPercentage scales the emission
 * rate of every layer.
 */
using UnityEngine;

public class WeatherParticles : MonoBehaviour {
	
	public int sortingOrder = 200;
	public Camera parentCamera = null;

	public ParticleSystem[] particleLayers;

	public float maxEmission;
	
	protected virtual void  Awake () {
		// Check parent camera
		if (parentCamera == null) {
			if (this.transform.parent != null) {
				parentCamera = this.transform.parent.GetComponent<Camera>();
			}
			
			if (parentCamera == null) {
				Debug.LogError("WeatherParticles: Failed to find parentCamera, please assign it manually");
			}
		}

		PrecipitationPercentage = 0; // Make sure our particles get initialized and stop

		foreach (ParticleSystem layer in particleLayers) {

			var renderer = layer.GetComponent<Renderer>();
			if (renderer != null) {
				renderer.sortingOrder = sortingOrder;
			}

		}
	}

	protected virtual void Start () {

	}

	protected virtual void Update () {

		// Update scale to camera projection
		float background_factor = (parentCamera.orthographicSize / 600f);

		transform.localPosition = new Vector3(transform.localPosition.x, parentCamera.orthographicSize, 0);
		transform.localScale = new Vector3(background_factor, background_factor, 1f);

		foreach (ParticleSystem layer in particleLayers) {
			var main = layer.main;
			main.startSize = background_factor * 100;
		}
	}

	public float PrecipitationPercentage{
		set{
			foreach (ParticleSystem layer in particleLayers) {
				var emission = layer.emission;
				// Rate is value times maxEmission, e.g. 0.5 with maxEmission 200 emits 100 per
				// second.
				emission.rateOverTime = new ParticleSystem.MinMaxCurve(value * maxEmission);
			}
		}
	}
}
