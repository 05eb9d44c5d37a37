/*
 * Carries the delivery requirement, the character intro messages and a callback into
 * FestivalDeliveryIntroPopupState. The state hands the first two to the view and runs the callback
 * when the popup closes.
 */
namespace PELNEZAFestivalSystem {

    public class FestivalDeliveryIntroPopupRequest : PopupRequest {

        public FestivalDeliveryIntroPopupRequest(FestivalDeliveryRequirement delivery, FestivalCharacterDeliveryIntroMessageProperties props, System.Action closedCallback) : base(typeof(FestivalDeliveryIntroPopupState), true) {
            Delivery = delivery;
            DeliveryCharacterMessageProperties = props;
            ClosedCallback = closedCallback;
        }

        public FestivalDeliveryRequirement Delivery {
            get;
            private set;
        }

        public FestivalCharacterDeliveryIntroMessageProperties DeliveryCharacterMessageProperties {
            get;
            private set;
        }

        /// <summary>
        /// May be null; the state invokes it only when set.
        /// </summary>
        public System.Action ClosedCallback {
            get;
            private set;
        }
    }
}
