/*
 * Shows a producing building's currency icon and an optional video boost button with its
 * multiplier. For example, 1.5 is formatted into the Xtimes text with one decimal. Show plays the
 * boost tweener forward and Hide plays it in reverse, but only while the boost is available.
 * UpdateVideoBoostAvailability switches availability at runtime. On gaining the boost the button
 * is activated and the tween plays forward. On losing it the tween plays in reverse, and the
 * button is deactivated when the tween finishes.
 */
namespace PELNEZAFestivalSystem
{
	using LanvoRix;
	using UnityEngine;
	using UnityEngine.UI;
	using PELNEZA;
	using PELNEZA.Translation;
	using IXBERO.Core;
	using System;

	public class FestivalProducingGridTileIcon : GridTileIcon
	{
		[SerializeField] private Image _currencyIcon;
		[SerializeField] private Tweening.Tweener _videoProductionBoostTweener;
		[SerializeField] private LocalizedText _videoProductionBoostMultiplierLabel;
		[SerializeField] private Button _videoProductionBoostButton;

		private bool _videoBoostAvailable;
		private Action _producingAction;
		private Action _videoBoostAction;

		public void Init(FestivalCurrency currency, Action producingAction, bool videoBoostAvailable, float videoBoostMultiplier, Action videoBoostAction)
		{
			_currencyIcon.sprite = SingletonMonobehaviour<FestivalUIAssetCollection>.Instance.FindSprite(currency.Name + "_stroke");

			_producingAction = producingAction;
			_videoBoostAvailable = videoBoostAvailable;
			_videoBoostAction = videoBoostAction;

			_videoProductionBoostButton.gameObject.SetActive(videoBoostAvailable);

			_videoProductionBoostMultiplierLabel.LocalizedString = Localization.Format(
				Localization.Key("Xtimes"),
				Localization.Float(videoBoostMultiplier, 1));

			if (_videoBoostAvailable)
			{
				_videoProductionBoostTweener.Play();
			}
			else
			{
				_videoProductionBoostTweener.Reset(false);
			}
		}

		public override void Show()
		{
			base.Show();

			if (_videoBoostAvailable)
			{
				if (_videoProductionBoostTweener.IsPlaying)
				{
					_videoProductionBoostTweener.Stop();
				}

				_videoProductionBoostTweener.Play();
			}
		}

		public override void Hide()
		{
			if (_videoBoostAvailable)
			{
				if (_videoProductionBoostTweener.IsPlaying)
				{
					_videoProductionBoostTweener.Stop();
				}
				_videoProductionBoostTweener.PlayReverse();
			}

			base.Hide();
		}

		public void UpdateVideoBoostAvailability(bool videoBoostAvailable)
		{
			if (_videoBoostAvailable != videoBoostAvailable)
			{
				// A running tween is stopped and its pending finish handler removed. Otherwise a
				// reverse started by an earlier loss could deactivate the button that is being
				// re-enabled now.
				if (_videoProductionBoostTweener.IsPlaying)
				{
					_videoProductionBoostTweener.FinishedPlaying -= OnVideoProductionBoostTweenerFinishedPlaying;
					_videoProductionBoostTweener.Stop();
				}

				_videoBoostAvailable = videoBoostAvailable;

				if (_videoBoostAvailable)
				{
					_videoProductionBoostButton.gameObject.SetActive(true);

					_videoProductionBoostTweener.Play();
				}
				else
				{
					_videoProductionBoostTweener.FinishedPlaying += OnVideoProductionBoostTweenerFinishedPlaying;
					_videoProductionBoostTweener.PlayReverse();
				}
			}
		}

		public void OnProducingIconClicked()
		{
			if (_producingAction != null)
			{
				_producingAction();
			}
		}

		public void OnVideoProductionBoostButtonClicked()
		{
			// This is also gated on availability because the button stays active while the reverse
			// tween runs after the boost is lost.
			if (_videoBoostAvailable && _videoBoostAction != null)
			{
				_videoBoostAction();
			}
		}

		private void OnVideoProductionBoostTweenerFinishedPlaying(Tweening.Tweener tweener)
		{
			// The handler unsubscribes itself so it runs once per reverse.
			tweener.FinishedPlaying -= OnVideoProductionBoostTweenerFinishedPlaying;
			_videoProductionBoostButton.gameObject.SetActive(false);
		}
	}
}
