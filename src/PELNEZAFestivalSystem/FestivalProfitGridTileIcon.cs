/*
 * Lets the player collect a profit one unit per click. Each unit flies into a wallet icon whose
 * percentage label, or energy fill for battery wallets, tracks progress. OnClicked raises the
 * collected count at once and queues that count, while the wallet display updates only as each
 * flying unit finishes, in the same order. Clicking the last unit reverses the balloon tween. When
 * the last flying unit lands, the collect callback runs and the wallet tween reverses. Hide and
 * Remove calls that arrive after collection is complete are deferred until those animations end.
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
	using System.Collections.Generic;

	public class FestivalProfitGridTileIcon : GridTileIcon
	{
		/// <summary>
		/// Maps a profit currency name to its collect sound. Names that are not listed play no
		/// sound.
		/// </summary>
		private readonly Dictionary<string, PELNEZAEnums.Clip> SoundClips = new Dictionary<string, PELNEZAEnums.Clip>
		{
			{ "energy", PELNEZAEnums.Clip.CollectEnergy },
			{"takeawayBox", PELNEZAEnums.Clip.CollectFood },
			{ "citizen", PELNEZAEnums.Clip.CollectVolunteer }
		};

		[SerializeField] private Image _profitIcon;
		[SerializeField] private LocalizedText _profitAmountLabel;
		[SerializeField] private Image _walletCurrencyIcon;
		[SerializeField] private Image _walletEnergyIcon;
		[SerializeField] private ImageSectionFiller _walletEnergyFiller;
		[SerializeField] private LocalizedText _walletAmountLabel;
		[SerializeField] private CurrencyAnimationSource _walletCurrencyAnimationSource;
		[SerializeField] private Tweening.Tweener _walletTweener;

		[SerializeField] private FlyingFestivalProfit _flyingCurrencyPrefab;

		private FestivalCommercialConversionProperties _props;
		private FestivalCurrency _profit;
		/// <summary>
		/// Units clicked so far. The value ranges from 0 up to the smaller of the props' profit
		/// amount and the profit's own amount.
		/// </summary>
		private long _collectedAmount;
		/// <summary>
		/// Each flying currency finishes in click order and
		/// dequeues the collected total recorded for it.
		/// </summary>
		private Queue<long> _collectAmountQueue;
		private System.Action _collectCallback;

		private FlyingFestivalProfit _lastFlyingCurrency;

		/// <summary>
		/// These are set when Hide or Remove arrive after collection is complete. The finish
		/// handlers then make the deferred OnIconHidden or OnIconRemoved call.
		/// </summary>
		private bool _callIconHiddenWhenAnimationFinishes;
		private bool _callIconRemovedWhenAnimationFinishes;

		public FestivalProfitGridTileIcon()
		{
			_collectAmountQueue = new Queue<long>();
		}

		public void Init(FestivalCurrency profit, FestivalCommercialConversionProperties props, object walletEarnSource, Action collectCallback)
		{
			_profit = profit;
			_props = props;
			_collectCallback = collectCallback;
			_collectedAmount = 0L;

			_profitIcon.sprite = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance.GetAsset(_profit);

			if (_props.WalletCurrency.IsMatchingName(FestivalCurrencyType.Battery))
			{
				_walletCurrencyIcon.gameObject.SetActive(false);
				_walletEnergyIcon.gameObject.SetActive(true);

				// Energy wallets show an empty fill in place of a currency sprite. The percentage
				// label is still set below.
				_walletEnergyFiller.FillAmount = 0f;
			}
			else
			{
				_walletEnergyIcon.gameObject.SetActive(false);
				_walletCurrencyIcon.gameObject.SetActive(true);
				_walletCurrencyIcon.sprite = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance.GetAsset(_props.WalletCurrency);
			}

			_walletCurrencyAnimationSource.Init(walletEarnSource);

			UpdateCollectedAmount(_collectedAmount);
			UpdateProfitAmount();
		}

		public void OnClicked()
		{
			if (_collectedAmount == 0L)
			{
				_walletTweener.Play();
			}

			if (_collectedAmount < _props.ProfitCurrency.Amount && RemainingProfitAmount > 0)
			{
				++_collectedAmount;

				_lastFlyingCurrency = Instantiate(_flyingCurrencyPrefab, transform);
				_lastFlyingCurrency.gameObject.SetActive(true);
				_lastFlyingCurrency.FinishedPlayingEvent += OnFlyingCurrencyFinishedPlaying;
				_lastFlyingCurrency.PlayAnimation(_profit);

				if(SoundClips.ContainsKey(_profit.Name))
				{
					SingletonMonobehaviour<PELNEZAAudioManager>.Instance.PlayClip(SoundClips[_profit.Name]);
				}

				// The unit just clicked was the last one available, so any running balloon tween
				// is stopped and the tween is played in reverse.
				if (_collectedAmount == _props.ProfitCurrency.Amount || RemainingProfitAmount == 0)
				{
					if (_tweener.IsPlaying)
					{
						_tweener.Stop();
					}

					_tweener.FinishedPlaying += OnHideBalloonFinishedPlaying;
					_tweener.PlayReverse();
				}

				// The count is enqueued after the increment, so for a profit of 3 the queue
				// receives 1, 2 and 3 across three clicks.
				_collectAmountQueue.Enqueue(_collectedAmount);
				UpdateProfitAmount();
			}
		}

		public override void Hide()
		{
			if (_props != null && (_collectedAmount == _props.ProfitCurrency.Amount || RemainingProfitAmount == 0))
			{
				_callIconHiddenWhenAnimationFinishes = true;
			}
			else
			{
				base.Hide();
			}
		}

		public override void Remove()
		{
			if (_props != null && (_collectedAmount == _props.ProfitCurrency.Amount || RemainingProfitAmount == 0))
			{
				_callIconRemovedWhenAnimationFinishes = true;
			}
			else
			{
				base.Remove();
			}
		}

		private void OnHideBalloonFinishedPlaying(Tweening.Tweener tweener)
		{
			tweener.FinishedPlaying -= OnHideBalloonFinishedPlaying;

			// This acts only when no unit is in flight and the wallet tween is done. Otherwise
			// OnHideWalletIconFinishedPlaying makes the deferred call later.
			if (_lastFlyingCurrency == null && !_walletTweener.IsPlaying)
			{
				if (_callIconHiddenWhenAnimationFinishes)
				{
					OnIconHidden();
				}
				else if (_callIconRemovedWhenAnimationFinishes)
				{
					OnIconRemoved();
				}
			}
		}

		private void OnFlyingCurrencyFinishedPlaying(FlyingFestivalProfit flyingFestivalProfit)
		{
			flyingFestivalProfit.FinishedPlayingEvent -= OnFlyingCurrencyFinishedPlaying;

			// Takes the count recorded when this unit was clicked, so the wallet shows progress as
			// of this unit and not as of the latest click.
			long collectedAmount = _collectAmountQueue.Dequeue();

			UpdateCollectedAmount(collectedAmount);

			if (_lastFlyingCurrency == flyingFestivalProfit)
			{
				_lastFlyingCurrency = null;

				// The callback runs and the wallet tween reverses only when the newest unit has
				// landed and collection is complete.
				if (_collectedAmount == _props.ProfitCurrency.Amount || RemainingProfitAmount == 0L)
				{
					_collectCallback();
					_walletTweener.FinishedPlaying += OnHideWalletIconFinishedPlaying;
					_walletTweener.PlayReverse();
				}
			}
		}

		private void OnHideWalletIconFinishedPlaying(Tweening.Tweener tweener)
		{
			tweener.FinishedPlaying -= OnHideWalletIconFinishedPlaying;			

			if (_callIconHiddenWhenAnimationFinishes)
			{
				OnIconHidden();
			}
			else if (_callIconRemovedWhenAnimationFinishes)
			{
				OnIconRemoved();
			}
		}

		private void UpdateCollectedAmount(long collectedAmount)
		{
			// Progress is a fraction of the props' profit amount. For example, 2 of 3 gives
			// 0.666…, shown as 66 percent because the cast truncates.
			double walletProgress = (double)collectedAmount / _props.ProfitCurrency.Amount;

			_walletAmountLabel.LocalizedString = Localization.Format(
				Localization.Key("percentage"),
				Localization.Integer((long) (walletProgress * 100)));

			if (_walletEnergyFiller.isActiveAndEnabled)
			{
				_walletEnergyFiller.FillAmount = (float)walletProgress;
			}
		}

		private void UpdateProfitAmount()
		{
			_profitAmountLabel.LocalizedString = Localization.Integer(RemainingProfitAmount);
		}

		private long RemainingProfitAmount
		{
			get
			{
				// Units left to click, measured against the profit's own amount and not the props'
				// amount.
				return _profit.Amount - _collectedAmount;
			}
		}
	}
}
