/*
 * Drives a delivery icon over a grid tile. It shows a checkmark when the delivery is done or
 * affordable, an exclamation mark otherwise, and a countdown. Init must run first: it stores the
 * festival and the delivery, picks the phase's earliest and latest time requirements, subscribes
 * to wallet and completion events, and starts a once-a-second countdown refresh. Hiding the icon
 * pauses the refresh and showing it resumes it. OnDestroy drops both subscriptions and the timer.
 */
namespace PELNEZAFestivalSystem
{
	using PELNEZA;
	using PELNEZA.Translation;
	using IXBERO.Core;
	using UnityEngine;
	using LanvoRix;
	using UnityEngine.UI;
	using System;
	using PELNEZA.Extensions;

	public class FestivalDeliveryGridTileIcon : GridTileIcon
	{
		[SerializeField] private Image _exclamationMarkIcon;
		[SerializeField] private Image _checkmarkIcon;
		[SerializeField] private LocalizedText _remainingTimeLabel;

		private Festival _festival;
		private FestivalDeliveryRequirement _delivery;
		/// <summary>
		/// This one counts down once the delivery is complete, while _timeReqDeadline counts down
		/// while the delivery is pending.
		/// </summary>
		private FestivalTimeRequirement _timeReqSuccess;
		private FestivalTimeRequirement _timeReqDeadline;

		private void OnDestroy()
		{
			if (_festival != null)
			{
				_festival.Wallet.BalanceChangedEvent -= OnBalanceChanged;
				_festival = null;
			}

			if (_delivery != null)
			{
				_delivery.RequirementCompletionChangedEvent -= OnRequirementCompletionChanged;
				_delivery = null;
			}

			ActionInvoker.CancelInvoke(this, UpdateRemainingTime);
		}

		public void Init(Festival festival, FestivalDeliveryRequirement delivery)
		{
			_festival = festival;
			_delivery = delivery;
			_timeReqSuccess = FestivalTimeRequirement.GetEarliestTimeRequirement(festival.CurrentPhase);
			_timeReqDeadline = FestivalTimeRequirement.GetLatestTimeRequirement(festival.CurrentPhase);

			_festival.Wallet.BalanceChangedEvent += OnBalanceChanged;
			_delivery.RequirementCompletionChangedEvent += OnRequirementCompletionChanged;

			UpdateDeliveryIcon();
			UpdateRemainingTime();

			// The refresh starts after one second and repeats every second. The direct call above
			// fills the label at once.
			ActionInvoker.InvokeRepeating(this, UpdateRemainingTime, 1.0f, 1.0f);
		}

		public void OnClicked()
		{
			SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new FestivalPopupRequest(_festival, FestivalPopupTab.Delivery));
		}

		protected override void OnIconShown()
		{
			base.OnIconShown();

			// The guard keeps a second repeating invoke from being added while one is already
			// running, for example when the icon is shown right after Init.
			if (!ActionInvoker.IsInvoking(this, UpdateRemainingTime))
			{
				ActionInvoker.InvokeRepeating(this, UpdateRemainingTime, 1.0f, 1.0f);
			}
		}

		protected override void OnIconHidden()
		{
			ActionInvoker.CancelInvoke(this, UpdateRemainingTime);

			base.OnIconHidden();
		}

		private void OnBalanceChanged(FestivalCurrencies oldBalance, FestivalCurrencies newBalance, object earnSource)
		{
			UpdateDeliveryIcon();
		}

		private void UpdateDeliveryIcon()
		{
			// A delivery that is affordable but not yet delivered also gets the checkmark, so
			// wallet balance changes matter as much as completion.
			if (_delivery.IsCompleted || _delivery.HasRequiredDeliveryCurrencies)
			{
				_exclamationMarkIcon.gameObject.SetActive(false);
				_checkmarkIcon.gameObject.SetActive(true);
			}
			else
			{
				_exclamationMarkIcon.gameObject.SetActive(true);
				_checkmarkIcon.gameObject.SetActive(false);
			}
		}

		private void UpdateRemainingTime()
		{
			FestivalTimeRequirement timeReq = _delivery.IsCompleted ? _timeReqSuccess : _timeReqDeadline;
			// A phase without a time requirement has no countdown.
			_remainingTimeLabel.LocalizedString = timeReq == null ? Localization.EmptyLocalizedString : Localization.TimeSpan(TimeSpan.FromSeconds(timeReq.RemainingTime));
		}

		private void OnRequirementCompletionChanged(FestivalPhaseTransitionRequirement requirement)
		{
			UpdateDeliveryIcon();
		}
	}
}
