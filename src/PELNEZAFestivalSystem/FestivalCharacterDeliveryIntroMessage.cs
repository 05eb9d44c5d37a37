/*
 * Requests the delivery intro popup once for the phase that contains this very activity, and marks
 * itself Shown when the popup calls back. A new message listens for the festival's next phase
 * change, drops the listener on that first change, and shows the popup if the new phase holds this
 * instance. A restored message, after ResolveDependencies, checks the current phase one frame
 * later instead. Shown is saved, so the popup is not requested again once it has been seen.
 */
using IXBERO.Core;
using IXBERO.Scheduling;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The characters present the phase's delivery once, when the phase begins (or on the next
    /// start while unseen), in the delivery intro popup.
    /// </summary>
    public class FestivalCharacterDeliveryIntroMessage : FestivalActivity
    {
        public class Dependencies : IDependencies
        {
            public Dependencies(Festival festival)
            {
                Festival = festival;
            }

            public Festival Festival { get; private set; }
        }

        /// <summary>
        /// Save key for Shown.
        /// </summary>
        private const string ShownKey = "Shown";

        private readonly FestivalCharacterDeliveryIntroMessageProperties _props;
        private Festival _festival;

        public FestivalCharacterDeliveryIntroMessage(FestivalCharacterDeliveryIntroMessageProperties props, Festival festival) : base(props)
        {
            _props = props;
            _festival = festival;
            _festival.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;
        }

        public FestivalCharacterDeliveryIntroMessage(StorageDictionary storage, FestivalCharacterDeliveryIntroMessageProperties props) : base(storage, props)
        {
            _props = props;
            Shown = storage.Get(ShownKey, false);
        }

        public override FestivalActivityType Type => FestivalActivityType.FestivalDeliveryIntro;

        public bool Shown { get; private set; }

        private void OnFestivalPhaseChanged(Festival festival, FestivalPhase oldPhase, FestivalPhase newPhase)
        {
            // The listener is removed on the first change whatever the new phase is, so this path
            // acts at most once.
            festival.FestivalPhaseChangedEvent -= OnFestivalPhaseChanged;
            // Matching by reference (x == this) finds this instance, not just any message of this
            // type.
            if (newPhase != null && newPhase.GetFirstActivity<FestivalCharacterDeliveryIntroMessage>(x => x == this) != null)
                Show(newPhase);
        }

        private void Show(FestivalPhase phase)
        {
            // Shown becomes true only when the popup request invokes its callback; until then each
            // start may request the popup again.
            if (Shown)
                return;
            // The popup is given the phase's first delivery requirement and this message's props.
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new FestivalDeliveryIntroPopupRequest(phase.GetFirstRequirement<FestivalDeliveryRequirement>(), _props, () => Shown = true));
        }

        public override void ResolveDependencies(IDependencies dependencies)
        {
            base.ResolveDependencies(dependencies);
            // The cast requires the dependencies to be this class's Dependencies.
            _festival = ((Dependencies)dependencies).Festival;
            // The phase is still being restored; the message waits for the next frame.
            SingletonMonobehaviour<Scheduler>.Instance.ExecuteNextFrame(SingletonMonobehaviour<FestivalSystemManager>.Instance.gameObject, () =>
            {
                var phase = _festival.CurrentPhase;
                if (phase != null && phase.GetFirstActivity<FestivalCharacterDeliveryIntroMessage>(x => x == this) != null)
                    Show(phase);
            });
        }

        public override StorageDictionary Serialize()
        {
            // Adds Shown to the base activity's storage.
            var storage = base.Serialize();
            storage.Set(ShownKey, Shown);
            return storage;
        }
    }
}
