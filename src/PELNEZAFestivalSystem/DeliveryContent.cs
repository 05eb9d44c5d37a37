/*
 * Shows a festival phase's delivery requirement as popup content. While the delivery is unfinished
 * it lists each required currency in its own progress view, with a star progress bar, a deadline
 * countdown and a Deliver button. Once the delivery is completed it switches to a section of
 * character success messages with a countdown to the next delivery. OnSetup takes the festival
 * from the content parameters, OnContentOpened resolves the phase's delivery and time requirements
 * and subscribes to phase and wallet events, and OnContentClosed or OnDestroy undoes that. Phase
 * changes re-resolve the requirements and redraw, while balance changes re-evaluate the button; a
 * missing requirement or an inactive festival closes the popup.
 */
using PELNEZA;
using PELNEZA.Extensions;
using PELNEZA.Translation;
using System;
using System.Collections.Generic;
using IXBERO.Core;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
    public class DeliveryContent : BaseContent
    {
        [SerializeField]
        private LocalizedText _titleLabel = null;

        [SerializeField]
        private LocalizedText _subtitleLabel = null;

        [SerializeField]
        [Header("Delivery In Progress Items")]
        [Space(5)]
        private FestivalDeliveryItemView _deliveryItemPrefab = null;

        [SerializeField]
        private LayoutGroup _deliveryItemsContainer = null;

        [SerializeField]
        private FestivalDeliveryProgress _deliveryProgress = null;

        [SerializeField]
        private LocalizedText _deliveryDeadlineLabel = null;

        [SerializeField]
        [Header("Delivery Completed Items")]
        [Space(5)]
        private GameObject _deliveryCompletedContainer = null;

        [SerializeField]
        private LayoutGroup _deliveryCompletedItemsContainer = null;

        [SerializeField]
        private FestivalDeliveryCompletedItemView _deliveryItemCompletedPrefab = null;

        [SerializeField]
        private LocalizedText _deliveryCompletedLabel = null;

        [SerializeField]
        private FestivalDeliveryProgress _deliveryCompletedProgress = null;

        [SerializeField]
        private LocalizedText _nextDeliveryTimeLabel = null;

        [SerializeField]
        [Header("Delivery Button")]
        [Space(5)]
        private Sprite _deliverButtonGreySprite = null;

        [SerializeField]
        private Image _deliverButtonImage = null;

        [SerializeField]
        private Button _deliverButton = null;

        [SerializeField]
        private Shadow _deliverTextShadow = null;

        /// <summary>
        /// These pools grow on demand and are reused across redraws. Entries past the current
        /// delivery count are kept but hidden.
        /// </summary>
        private List<FestivalDeliveryItemView> _deliveryItems = new List<FestivalDeliveryItemView>();

        private List<FestivalDeliveryCompletedItemView> _deliveryCompletedItems = new List<FestivalDeliveryCompletedItemView>();

        /// <summary>
        /// _timeReqSuccess is the phase's earliest time requirement and drives the next-delivery
        /// countdown. _timeReqDeadline is the latest and drives the deadline countdown.
        /// RunUpdateTimeAction starts timers only when both are set.
        /// </summary>
        private FestivalTimeRequirement _timeReqSuccess = null;
        private FestivalTimeRequirement _timeReqDeadline = null;

        private Sprite _deliverButtonNormalSprite = null;
        private Color _deliverTextShadowNormalColor;

        private Festival _festival = null;
        private FestivalDeliveryRequirement _delivery = null;

        private void Awake()
        {
            // Records the button's look as authored, before UpdateDeliveryCompletion can swap in
            // the grey sprite and black shadow, so that look can be restored later.
            _deliverTextShadowNormalColor = _deliverTextShadow.effectColor;
            _deliverButtonNormalSprite = _deliverButtonImage.sprite;
        }

        private void OnDestroy()
        {
            // Covers destruction without a prior close. It stops the repeating timers and drops
            // the festival and wallet subscriptions so no handler runs on a destroyed view.
            this.CancelInvoke(UpdateDeliveryDeadline);
            this.CancelInvoke(UpdateNextDeliveryTime);

            if (_festival != null)
            {
                _festival.FestivalPhaseChangedEvent -= OnFestivalPhaseChanged;
                _festival.Wallet.BalanceChangedEvent -= OnBalanceChanged;
                _festival = null;
            }

            _timeReqDeadline = null;
            _timeReqSuccess = null;
        }

        /// <summary>
        /// A static check callers can run before opening. It returns true only for an active
        /// festival whose current phase has both a delivery requirement and a time requirement; a
        /// null or inactive festival returns false.
        /// </summary>
        public static bool CanContentBeActive(Festival festival)
        {
            if (festival == null || !festival.IsActive)
            {
                return false;
            }

            return festival.CurrentPhase.GetFirstRequirement<FestivalDeliveryRequirement>() != null &&
                festival.CurrentPhase.GetFirstRequirement<FestivalTimeRequirement>() != null;
        }

        /// <summary>
        /// Re-checks CanDeliver, so a click delivers only when the requirement is unfinished and
        /// the wallet holds the required currencies.
        /// </summary>
        public void OnDeliverClicked()
        {
            if (CanDeliver)
            {
                Deliver();
            }
        }

        public void OnRewardInfoClicked()
        {
            if (_festival != null)
            {
                PopupManager.Instance.RequestPopup(new FestivalRewardInfoPopupRequest(_festival.Props));
            }
        }

        protected override void OnSetup(ContentParams contentParams)
        {
            // Without a festival parameter there is nothing to show, so the popup closes at once.
            var festivalParam = contentParams.GetParam<FestivalContentParam>();
            if (festivalParam == null)
            {
                ClosePopup();
                return;
            }
            _festival = festivalParam.Festival;
            // The title is the festival's own name. The subtitle formats that same name into the
            // "help_and_get_super_rare_building" text.
            _titleLabel.LocalizedString = Localization.Key(_festival.Props.StringReference);
            _subtitleLabel.LocalizedString = Localization.Format(Localization.Key("help_and_get_super_rare_building"), Localization.Key(_festival.Props.StringReference));
        }

        protected override void OnContentOpened()
        {
            // _festival is set only by OnSetup and is cleared on close, so OnSetup must run before
            // each opening or the popup closes here.
            if (_festival != null && _festival.IsActive)
            {
                _delivery = _festival.CurrentPhase.GetFirstRequirement<FestivalDeliveryRequirement>();
                _timeReqDeadline = FestivalTimeRequirement.GetLatestTimeRequirement(_festival.CurrentPhase);
                _timeReqSuccess = FestivalTimeRequirement.GetEarliestTimeRequirement(_festival.CurrentPhase);
                if (_delivery != null && _timeReqDeadline != null && _timeReqSuccess != null)
                {
                    // Subscriptions are made only when all three requirements exist, so the
                    // ClosePopup branches never attach handlers.
                    _festival.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;
                    _festival.Wallet.BalanceChangedEvent += OnBalanceChanged;

                    UpdateContent();
                }
                else
                {
                    ClosePopup();
                }
            }
            else
            {
                ClosePopup();
            }
        }

        protected override void OnContentClosed()
        {
            // Each in-progress view holds its own wallet subscription. Deinit releases it while
            // the views stay pooled for the next opening.
            for (int i = 0, count = _deliveryItems.Count; i < count; i++)
            {
                _deliveryItems[i].Deinit();
            }

            this.CancelInvoke(UpdateDeliveryDeadline);
            this.CancelInvoke(UpdateNextDeliveryTime);

            if (_festival != null)
            {
                _festival.FestivalPhaseChangedEvent -= OnFestivalPhaseChanged;
                _festival.Wallet.BalanceChangedEvent -= OnBalanceChanged;
                _festival = null;
            }
        }

        private bool CanDeliver
        {
            get
            {
                // Reads _delivery without a null check, so it relies on the requirement having
                // been resolved first.
                return !_delivery.IsCompleted && _delivery.HasRequiredDeliveryCurrencies;
            }
        }

        private void Deliver()
        {
            // The reference is kept before delivering because a successful Deliver can raise a
            // phase change whose handler replaces _delivery. Comparing afterwards shows whether
            // this content now refers to a different requirement.
            var delivery = _delivery;
            if (_delivery.Deliver())
            {
                // The phase change may have closed the popup already; closing again would fail.
                if (!IsOpen)
                {
                    return;
                }
                // If a different requirement is now current, the popup closes instead of
                // redrawing. Otherwise the same requirement is redrawn to show its updated state.
                if (delivery != _delivery)
                {
                    ClosePopup();
                }
                else
                {
                    UpdateContent();
                }
            }
        }

        private void OnFestivalPhaseChanged(Festival festival, FestivalPhase oldPhase, FestivalPhase newPhase)
        {
            if (festival.IsActive)
            {
                // Uses the same resolution as OnContentOpened. The existing subscriptions are
                // kept, and the redraw needs all three requirements or the popup closes.
                _delivery = festival.CurrentPhase.GetFirstRequirement<FestivalDeliveryRequirement>();
                _timeReqDeadline = FestivalTimeRequirement.GetLatestTimeRequirement(_festival.CurrentPhase);
                _timeReqSuccess = FestivalTimeRequirement.GetEarliestTimeRequirement(_festival.CurrentPhase);
                if (_delivery != null && _timeReqDeadline != null && _timeReqSuccess != null)
                {
                    UpdateContent();
                }
                else
                {
                    ClosePopup();
                }
            }
            else
            {
                ClosePopup();
            }
        }

        private void OnBalanceChanged(FestivalCurrencies oldBalance, FestivalCurrencies newBalance, object earnSource)
        {
            // Only the Deliver button depends on the balance here. Each in-progress item view
            // refreshes its own numbers through its own wallet subscription.
            UpdateDeliveryCompletion(_delivery);
        }

        private void UpdateContent()
        {
            var deliveryNumber = _delivery.Props.DeliveryNumber;
            var deliveryCompletionPercentage = _delivery.DeliveryCompletionPercentage;

            // The in-progress widgets and the completed container are driven by the same flag, so
            // exactly one of the two sections is visible.
            _deliveryItemsContainer.gameObject.SetActive(!_delivery.IsCompleted);
            _deliveryProgress.gameObject.SetActive(!_delivery.IsCompleted);
            _deliveryDeadlineLabel.gameObject.SetActive(!_delivery.IsCompleted);
            _deliverButton.gameObject.SetActive(!_delivery.IsCompleted);

            _deliveryCompletedContainer.SetActive(_delivery.IsCompleted);
            if (_delivery.IsCompleted)
            {
                // Completed views take only the delivery properties and hold no wallet link. For
                // example, 3 deliveries with 5 pooled views fills views 0 to 2, and the next loop
                // hides views 3 and 4.
                for (int i = 0, count = _delivery.Props.Deliveries.Length; i < count; i++)
                {
                    FestivalDeliveryCompletedItemView item = null;
                    if (_deliveryCompletedItems.Count <= i)
                    {
                        item = this.InstantiatePrefab(_deliveryItemCompletedPrefab, _deliveryCompletedItemsContainer);
                        _deliveryCompletedItems.Add(item);
                    }
                    else
                    {
                        item = _deliveryCompletedItems[i];
                    }

                    item.gameObject.SetActive(true);
                    item.Init(_delivery.Props.Deliveries[i]);
                }

                // Pooled views beyond the current count are hidden so no earlier goods show.
                for (int i = _delivery.Props.Deliveries.Length; i < _deliveryCompletedItems.Count; i++)
                {
                    _deliveryCompletedItems[i].gameObject.SetActive(false);
                }

                _deliveryCompletedLabel.LocalizedString = Localization.Format(Localization.Key("delivery_completed"), Localization.Integer(deliveryNumber));
                RunUpdateTimeAction(UpdateNextDeliveryTime);
                // Init has to come first because it selects the current star and marks it ready.
                // MarkStarAsDone then overwrites that star with the done sprite.
                _deliveryCompletedProgress.Init(deliveryNumber, deliveryCompletionPercentage);
                _deliveryCompletedProgress.MarkStarAsDone(deliveryCompletionPercentage);
            }
            else
            {
                var deliveriesCount = _delivery.Props.Deliveries.Length;
                var filledListEntriesCount = 0;
                for (int i = 0; i < deliveriesCount; i++)
                {
                    FestivalDeliveryItemView item = null;
                    if (_deliveryItems.Count <= i)
                    {
                        item = this.InstantiatePrefab(_deliveryItemPrefab, _deliveryItemsContainer);
                        _deliveryItems.Add(item);
                    }
                    else
                    {
                        item = _deliveryItems[i];
                        // A reused view is deinitialised first so its earlier wallet subscription
                        // is dropped before Init adds a new one. Otherwise it would handle each
                        // balance change twice.
                        item.Deinit();
                    }
                    item.gameObject.SetActive(true);
                    item.Init(_delivery.Props.Deliveries[i], _festival.Wallet);
                    ++filledListEntriesCount;
                }

                // filledListEntriesCount now equals the number of deliveries and walks up to the
                // pool size, deinitialising and hiding each extra view. For example, 4 pooled
                // views and 2 deliveries handle indices 2 and 3.
                for (int i = _deliveryItems.Count; filledListEntriesCount < i; ++filledListEntriesCount)
                {
                    _deliveryItems[filledListEntriesCount].Deinit();
                    _deliveryItems[filledListEntriesCount].gameObject.SetActive(false);
                }

                _deliveryProgress.Init(deliveryNumber, deliveryCompletionPercentage);
                // Sets the button state for the current balance straight after the redraw, without
                // waiting for a balance event.
                UpdateDeliveryCompletion(_delivery);
                RunUpdateTimeAction(UpdateDeliveryDeadline);
            }
        }

        private void UpdateNextDeliveryTime()
        {
            // RemainingTime is read as seconds and shown as a time span counting down to the
            // earliest time requirement.
            _nextDeliveryTimeLabel.LocalizedString = Localization.TimeSpan(TimeSpan.FromSeconds(_timeReqSuccess.RemainingTime));
        }

        private void UpdateDeliveryDeadline()
        {
            // Counts down to the latest time requirement, formatted into the
            // "delivery_deadline_in_x_time" text.
            _deliveryDeadlineLabel.LocalizedString = Localization.Format(Localization.Key("delivery_deadline_in_x_time"), Localization.TimeSpan(TimeSpan.FromSeconds(_timeReqDeadline.RemainingTime)));
        }

        private void RunUpdateTimeAction(Action updateTimeAction)
        {
            // Cancelling first keeps a redraw from stacking a second repeating call of the same
            // action. The action then runs at once and every second after, but only while both
            // time requirements are set.
            this.CancelInvoke(updateTimeAction);
            if (_timeReqDeadline != null && _timeReqSuccess != null)
            {
                this.InvokeRepeating(updateTimeAction, 0f, 1f);
            }
        }

        /// <summary>
        /// When delivery is not possible, the button is greyed out: grey sprite, black text shadow
        /// and no interaction. Otherwise the sprite and shadow colour cached in Awake are restored.
        /// </summary>
        private void UpdateDeliveryCompletion(FestivalDeliveryRequirement delivery)
        {
            if (CanDeliver)
            {
                _deliverButtonImage.sprite = _deliverButtonNormalSprite;
                _deliverTextShadow.effectColor = _deliverTextShadowNormalColor;
                _deliverButton.interactable = true;
            }
            else
            {
                _deliverButtonImage.sprite = _deliverButtonGreySprite;
                _deliverTextShadow.effectColor = Color.black;
                _deliverButton.interactable = false;
            }
        }

        private void ClosePopup()
        {
            // Stops both countdown timers before asking the popup view to close, so no label keeps
            // updating while it closes.
            this.CancelInvoke(UpdateDeliveryDeadline);
            this.CancelInvoke(UpdateNextDeliveryTime);
            PopupView.OnCloseClicked();
        }
    }
}
