/*
 * Opens the delivery intro view with the request's delivery and messages, and keeps the request's
 * callback for ClosePopup.
 */
namespace PELNEZAFestivalSystem {
    public class FestivalDeliveryIntroPopupState : PopupBaseState {

        System.Action _closedCallback;

        public override void OpenPopup(PopupRequest request) {
            base.OpenPopup(request);
            var deliveryIntroPopupRequest = (FestivalDeliveryIntroPopupRequest)request;
            _closedCallback = deliveryIntroPopupRequest.ClosedCallback;
            var view = (FestivalDeliveryIntroPopupView)View;
            view.UpdateDeliveryMessages(deliveryIntroPopupRequest.Delivery, deliveryIntroPopupRequest.DeliveryCharacterMessageProperties);
        }

        /// <summary>
        /// Runs the stored callback at most once, before the base close. The field is cleared
        /// before the call, so a repeat close, including one started from inside the callback,
        /// skips it. A popup that is already closed skips it too.
        /// </summary>
        public override void ClosePopup(System.Action callback, bool animate, bool synchronous) {
            if (!Closed && _closedCallback != null) {
                var oldClosedCallback = _closedCallback;
                _closedCallback = null;
                oldClosedCallback();
            }
            base.ClosePopup(callback, animate, synchronous);
        }
    }
}
