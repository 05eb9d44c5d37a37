/*
 * Base component that plays its serialized clip through PELNEZAAudioManager at the set volume,
 * after the set delay, whenever a subclass calls PlaySound; subclasses override the empty
 * lifecycle hooks to decide when.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IXBERO;
using IXBERO.Core;
using Random = UnityEngine.Random;
using System.Collections;

public abstract class PELNEZASoundOnEvent : MonoBehaviour {
	[SerializeField]
	private AudioClip sound = null;
	[SerializeField]
	private float volume = 1.0f;
	[SerializeField]
	private float delay = 0.0f;

	protected virtual void Start() {}

	protected virtual void Awake() {}

	protected virtual void OnDestroy() {}

	protected void PlaySound() {
		// Each call runs its own coroutine, so overlapping calls play the clip once per call;
		// destroying the object during the delay stops that play.
		StartCoroutine(PlaySoundCoroutine());
	}

	private IEnumerator PlaySoundCoroutine() {
		yield return new WaitForSeconds(delay);
		PELNEZAAudioManager.Instance.PlayClip(sound, volume);
	}
}
