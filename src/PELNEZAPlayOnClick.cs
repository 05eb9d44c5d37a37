/*
 * Plays a sound effect when the object's Clickable reports a click, provided sound effects are
 * enabled in settings and a clip is assigned.
 */
using LanvoRix;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AudioSource))]
[RequireComponent(typeof(LanvoRix.Clickable))]
public class PELNEZAPlayOnClick : MonoBehaviour
{
	[SerializeField] private AudioClip SoundFx;
    [SerializeField] private LanvoRix.Clickable clickable;

    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    void Start ()
    {
        // A kinematic trigger keeps the required physics components from pushing or blocking other
        // bodies.
        GetComponent<Rigidbody2D>().isKinematic = true;
		GetComponent<Collider2D>().isTrigger = true;
        if (clickable != null)
        {
            clickable.OnClickEvent += OnClickEvent;
        }
	}

    private void OnDestroy()
    {
        if (clickable != null)
        {
            // Unsubscribing stops the Clickable from calling into a destroyed component.
            clickable.OnClickEvent -= OnClickEvent;
        }
    }

    private void OnClickEvent(GameObject target)
    {
        if (Singleton<PELNEZASettings>.Instance.SoundEffectsEnabled && SoundFx != null)
        {
            _audioSource.PlayOneShot(SoundFx);
        }
    }
}
