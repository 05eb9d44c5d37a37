/*
 * Popup content that lists the currency exchanges of the festival manager's first
 * FestivalCurrenciesExchange activity, under a description of trading gold for tokens. Item views
 * are built from the exchange properties on the first setup and reused afterwards; they are shown
 * when the content opens and hidden when it closes. While a festival is attached, its stop event
 * closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PELNEZA.Extensions;
using PELNEZA.Translation;
using IXBERO.Core;

namespace PELNEZAFestivalSystem
{
    public class ExchangeContent : BaseContent
    {
        [SerializeField]
        private LayoutGroup _exchangeItemsContainer = null;

        [SerializeField]
        private ExchangeItem _exchangeItemPrefab = null;

        [SerializeField]
        private LocalizedText _descriptionLabel = null;

        Festival _festival = null;

        private List<ExchangeItem> _itemObjects = null;
        FestivalCurrenciesExchangeProperties _props = null;

        protected override void
        OnSetup(ContentParams contentParams)
        {
            _props = SingletonMonobehaviour<FestivalSystemManager>.Instance.GetFirstActivity<FestivalCurrenciesExchange>().Props;
            // Views are created only while the list is missing or empty. Later setups therefore
            // keep the views and exchange entries built the first time, even though _props is read
            // again.
            if (_itemObjects == null || _itemObjects.Count == 0)
            {
                _itemObjects = new List<ExchangeItem>();

                for (int i = 0, count = _props.Exchanges.Length; i < count; i++)
                {
                    var item = this.InstantiatePrefab(_exchangeItemPrefab, _exchangeItemsContainer);
                    item.Init(_props.Exchanges[i]);
                    _itemObjects.Add(item);
                }
            }

            // Without a festival parameter no stop subscription is made, so the popup then does
            // not react to a festival stopping.
            var festivalParam = contentParams.GetParam<FestivalContentParam>();
            if (festivalParam != null)
            {
                InitFestival(festivalParam.Festival);
            }
        }

        protected override void OnContentOpened()
        {
            _descriptionLabel.LocalizedString = Localization.Format(Localization.Key("exchange_A_for_B"), Localization.Key("gold"), Localization.Key(FestivalCurrencyType.Token.ToLocalizationKey()));
            UpdateItemsVisibility(true);
        }


        protected override void OnContentClosed()
        {
            // The views are only hidden, not destroyed, so the next opening shows the same objects
            // again.
            UpdateItemsVisibility(false);
            DeInitFestival();
        }

        private void InitFestival(Festival festival)
        {
            if (_festival != null)
            {
                // Releases the previous festival's subscription first, so a repeated setup leaves
                // no handler on an older festival.
                DeInitFestival();
            }
            _festival = festival;
            _festival.FestivalStoppedEvent += OnFestivalStopped;
        }

        void DeInitFestival()
        {
            if (_festival != null)
            {
                _festival.FestivalStoppedEvent -= OnFestivalStopped;
            }
            _festival = null;
        }

        private void UpdateItemsVisibility(bool visible)
        {
            for (int i = 0, count = _itemObjects.Count; i < count; i++)
            {
                _itemObjects[i].gameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// Any stop of the attached festival closes the popup; the festival argument is not
        /// compared.
        /// </summary>
        private void OnFestivalStopped(Festival festival)
        {
            PopupView.OnCloseClicked();
        }

    }
}
