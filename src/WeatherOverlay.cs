/*
 * Drives a full-screen tint quad under an orthographic camera. A positive Brightness shows the
 * lightning material in white, and a negative one shows the dark material in black. The alpha is
 * the magnitude times brightnessMult, and zero hides the renderer. Update resizes the quad each
 * frame so it fills the camera view.
 */
using UnityEngine;

public class WeatherOverlay : MonoBehaviour {

	public int sortingOrder = 200;
	public Camera parentCamera = null;

	public float brightnessMult = 0.2f;

	public Material darkMaterial = null;
	public Material lightningMaterial = null;

	private float _brightness = 0f;

	private Renderer _cachedRenderer = null;

	protected virtual void Awake() {
		// Check parent camera
		if (parentCamera == null) {
			if(this.transform.parent != null){
				parentCamera = this.transform.parent.GetComponent<Camera>();
			}

			if (parentCamera == null) {
				Debug.LogError("WeatherOverlay: Failed to find parentCamera, please assign it manually");
			}
		}

		_cachedRenderer = GetComponent<Renderer>();
		_cachedRenderer.sortingOrder = sortingOrder;
		_cachedRenderer.enabled = false;

		// Centres the quad on the camera while keeping its depth.
		transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
	}

	// Update is called once per frame
	protected virtual void Update () {
		// Update scale to camera projection
		float size = parentCamera.orthographicSize * 2;
		// Orthographic size is half the view height, e.g. size 5 at 16:9 gives a 17.78 by 10 quad.
		transform.localScale = new Vector3(size * parentCamera.aspect, size, 1f);
	}

	public virtual float Brightness{
		get {
			return _brightness;
		}
		set {
			// Clamped to -1..1. Work happens only on change, e.g. 0.5 with brightnessMult 0.2
			// gives alpha 0.1.
			float newBrightness = Mathf.Clamp(value, -1f, 1f);

			if(_brightness != newBrightness){
				_brightness = newBrightness;

				if(_brightness > 0){
					_cachedRenderer.material = lightningMaterial;
					_cachedRenderer.enabled = true;
					lightningMaterial.color = new Color(1, 1, 1, _brightness * brightnessMult);
				}else if(_brightness < 0){
					_cachedRenderer.material = darkMaterial;
					_cachedRenderer.enabled = true;
					darkMaterial.color = new Color(0, 0, 0, -_brightness * brightnessMult);
				}else{
					_cachedRenderer.enabled = false;
				}
			}
		}
	}
}
