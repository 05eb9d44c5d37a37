/*
 * Builds one message view for each intro message sequence whose currency the delivery uses, and
 * plays them in order: each view's AnimationFinishedEvent shows the next one. The close button
 * first skips through the running messages. Once none is animating, it hides every view together
 * and closes the popup when the last view has hidden. Views are destroyed on Close and on destroy.
 * The popup is registered as a critical process with the session restarter from Open until Close.
 */
using System.Collections.Generic;
using PELNEZA.Extensions;
using SparkLinq;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem {
    public class FestivalDeliveryIntroPopupView : PopupBaseView {

        [SerializeField]
        private FestivalDeliveryCharacterMessageView[] _deliveryMessagePrefabs;
        [SerializeField]
        private LayoutGroup _deliveryMessageContainer;

        private List<FestivalDeliveryCharacterMessageView> _deliveryMessageViews = new List<FestivalDeliveryCharacterMessageView>();

        static Dictionary<FestivalCurrencyType, FestivalCharacterDeliveryIntroMessage> CurrencyToCharacterMapping;

        void OnDestroy() {
            DestroyDeliveryMessageViews();
        }

        public override void Open() {
            base.Open();
            PELNEZASessionRestarter.Instance.RegisterCriticalProcess(this);
        }

        public override void Close() {
            DestroyDeliveryMessageViews();
            PELNEZASessionRestarter.Instance.UnregisterCriticalProcess(this);
            base.Close();
        }

        /// <summary>
        /// With a null delivery, or with no sequence matching the delivery's currencies, the popup
        /// closes at once through OnCloseClicked. With an empty view list, that call falls through
        /// to the base close.
        /// </summary>
        public void UpdateDeliveryMessages(FestivalDeliveryRequirement delivery, FestivalCharacterDeliveryIntroMessageProperties props) {
            if (delivery != null) {
                var messageSequences = props.MessageSequences;
                var messageSequenceCount = messageSequences.Length;

                var messageViewIndex = 0;
                for (var i = 0; i < messageSequenceCount; i++) {
                    var messageSequence = messageSequences[i];
                    if (!delivery.Props.Currencies.Contains(messageSequence.CurrencyType)) {
                        Debug.LogErrorFormat("Missing CharacterCurrencyMessage for '{0}'", messageSequence.CurrencyType);
                        continue;
                    }
                    // Prefabs are cycled by the count of views made so far, not by i. For example,
                    // with two prefabs and sequences 0, 2 and 3 accepted, the views use prefabs 0,
                    // 1 and 0.
                    var view = _deliveryMessagePrefabs[messageViewIndex % _deliveryMessagePrefabs.Length]
                        .InstantiatePrefab<FestivalDeliveryCharacterMessageView>(_deliveryMessageContainer);
                    view.Init(messageSequence.Character, messageSequence.ConcattedMessage, messageSequence.CurrencyType);
                    view.AnimationFinishedEvent += OnDeliveryMessageAnimationFinished;
                    _deliveryMessageViews.Add(view);
                    messageViewIndex++;
                }
                if (messageViewIndex > 0) {
                    _deliveryMessageViews[0].Show();
                } else {
                    OnCloseClicked();
                }
            } else {
                OnCloseClicked();
            }
        }

        public override void OnCloseClicked() {
            // Ignored while any view is hiding, so taps during the closing animation do nothing.
            if (_deliveryMessageViews.Count > 0) {
                if (!_deliveryMessageViews.Any((x) => x.IsPlayingHideAnimation)) {
                    // Skipping the running message fires its finished event, which shows the next
                    // view, so each tap moves on by one message.
                    var currentMessageView = _deliveryMessageViews.First((x) => x.IsPlayingAnimation);
                    if (currentMessageView != null) {
                        currentMessageView.SkipAnimations();
                    } else {
                        // Nothing is animating here. The advance handler is removed from each view
                        // so the hide events do not show views again, and only the last view's
                        // hide completion closes the popup.
                        _deliveryMessageViews.Last().AnimationFinishedEvent += OnLastDeliveryMessageHidden;
                        _deliveryMessageViews.ForEach((x) => {
                            x.AnimationFinishedEvent -= OnDeliveryMessageAnimationFinished;
                            x.Hide();
                        });
                    }

                }
            } else {
                base.OnCloseClicked();
            }
        }

        private void DestroyDeliveryMessageViews() {
            var deliveryMessageCount = _deliveryMessageViews.Count;
            for (var i = 0; i < deliveryMessageCount; i++) {
                Destroy(_deliveryMessageViews[i].gameObject);
            }
            _deliveryMessageViews.Clear();
        }

        /// <summary>
        /// Shows the view after the one that finished. After the last view, nothing further happens
        /// until the close button is used.
        /// </summary>
        private void OnDeliveryMessageAnimationFinished(FestivalDeliveryCharacterMessageView deliveryCharacterMessageView) {
            deliveryCharacterMessageView.AnimationFinishedEvent -= OnDeliveryMessageAnimationFinished;
            var curIndex = _deliveryMessageViews.IndexOf(deliveryCharacterMessageView);
            var nextIndex = curIndex + 1;
            if (nextIndex < _deliveryMessageViews.Count) {
                _deliveryMessageViews[nextIndex].Show();
            }
        }

        private void OnLastDeliveryMessageHidden(FestivalDeliveryCharacterMessageView deliveryCharacterMessageView) {
            deliveryCharacterMessageView.AnimationFinishedEvent -= OnLastDeliveryMessageHidden;
            base.OnCloseClicked();
        }
    }
}
