/*
 * Shows a localized title and an optional subtitle as an overlay. It plays its tweener forward to
 * open and in reverse to close. Get returns the instance already on the component's GameObject, or
 * has the OverlayManager create one from its title prefab.
 */
using PELNEZA.Translation;
using IXBERO.Core;
using UnityEngine;

public class OverlayTitle : MonoBehaviour
{
	[SerializeField] private LocalizedText              _title;
	[SerializeField] private LocalizedText              _subtitle;
	[SerializeField] private Tweening.Tweener           _tweener;


	public void Initialize(ILocalizedString titleText, ILocalizedString subtitleText = null)
	{
		_title.LocalizedString = titleText;

		// The subtitle object is hidden when the string is null or empty and shown otherwise, so a
		// reused overlay does not keep an old subtitle visible.
		if (Localization.IsNullOrEmpty(subtitleText))
		{
			_subtitle.gameObject.SetActive(false);
		}
		else
		{
			_subtitle.gameObject.SetActive(true);
			_subtitle.LocalizedString = subtitleText;
		}
	}

	public void ShowOpenAnimation(System.Action onFinished = null)
	{
		// A running animation is stopped first, so a close can interrupt an open.
		if (_tweener.IsPlaying)
		{
			_tweener.Stop();
		}

		if (onFinished != null)
		{
			Tweening.Tweener.FinishedPlayingEventHandler onFinishedInternal = null;

			// The handler removes itself the first time it fires, so onFinished runs once and does
			// not pile up across later plays.
			onFinishedInternal = (tweener) =>
			{
				tweener.FinishedPlaying -= onFinishedInternal;
				onFinished();
			};

			_tweener.FinishedPlaying += onFinishedInternal;
		}

		_tweener.Reset(reverse: false);
		_tweener.Play();
	}

	public void ShowCloseAnimation(System.Action onFinished = null)
	{
		if (_tweener.IsPlaying)
		{
			_tweener.Stop();
		}

		if (onFinished != null)
		{
			Tweening.Tweener.FinishedPlayingEventHandler onFinishedInternal = null;

			onFinishedInternal = (tweener) =>
			{
				tweener.FinishedPlaying -= onFinishedInternal;
				onFinished();
			};

			_tweener.FinishedPlaying += onFinishedInternal;
		}

		_tweener.Reset(reverse: true);
		_tweener.PlayReverse();
	}

	/// <summary>
	/// Returns the first <see cref="OverlayTitle"/> on given component or creates a new one and returns it.
	/// </summary>
	public static OverlayTitle Get(Component comp)
	{
		OverlayTitle result = comp.GetComponent<OverlayTitle>();

		if (result == null)
		{
			result = Create(comp.gameObject);
		}

		return result;
	}

	private static OverlayTitle Create(GameObject go)
	{
		OverlayManager overlayManager = OverlayManager.Instance;
		return overlayManager.CreateOverlay<OverlayTitle>(go, overlayManager.TitlePrefab);
	}
}
