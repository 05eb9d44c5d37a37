/*
 * Shows a festival entrance's collectible profit with its currency sprite and amount. Clicking
 * runs the collect callback and replays the container tween, and each later amount update replays
 * it too.
 */
namespace PELNEZAFestivalSystem
{
	using LanvoRix;
	using UnityEngine;
	using PELNEZA;
	using PELNEZA.Translation;
	using IXBERO.Core;
	using System;
	using UnityEngine.UI;

	public class FestivalEntranceGridTileIcon : GridTileIcon
	{
		[SerializeField] private Image _profitIcon;
		[SerializeField] private LocalizedText _profitAmountLabel;
		[SerializeField] private CurrencyAnimationSource _currencyAnimationSource;
		[SerializeField] private Tweening.Tweener _containerTweener;

		private Action _collectCallback;

		public void Init(FestivalCurrency profit, object walletEarnSource, Action callback)
		{
			_collectCallback = callback;
			_profitIcon.sprite = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance.GetAsset(profit);
			_currencyAnimationSource.Init(walletEarnSource);

			_profitAmountLabel.LocalizedString = Localization.Integer(profit.Amount);
		}

		public void OnClicked()
		{
			// Assumes Init has supplied a callback, because it is invoked with no null check.
			_collectCallback();
			PlayContainerAnimation();
		}

		public void UpdateProfitLabel(long amount)
		{
			_profitAmountLabel.LocalizedString = Localization.Integer(amount);

			PlayContainerAnimation();
		}

		private void PlayContainerAnimation()
		{
			// Stopping and resetting first means a click during a running tween restarts it from
			// the beginning.
			_containerTweener.StopAndReset(false);
			_containerTweener.Play();
		}
	}
}
