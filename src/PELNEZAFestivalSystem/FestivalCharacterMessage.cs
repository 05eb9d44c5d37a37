/*
 * Shows a one-time character popup for a festival phase and records whether it has been seen, so
 * the result survives saving and reloading. A three-step state (not shown, showing, shown) guards
 * against showing twice: TryShowingMessage only acts from NotShown, and the popup's callbacks move
 * it to Shown. Showing waits while the world map is visible by subscribing to its visibility
 * event. Phase changes either retry the message or drop both subscriptions once the phase holding
 * this activity ends. A restored instance needs ResolveDependencies to get its festival before
 * anything is shown.
 */
using System;
using PELNEZA;
using PELNEZA.Translation;
using IXBERO.Core;
using UnityEngine;

namespace PELNEZAFestivalSystem {
	// Character will show a popup message at the start of the festival,
	// maybe open festival popup when they're finished talking
	public class FestivalCharacterMessage : FestivalActivity {
		public class Dependencies : IDependencies {
			public Dependencies(Festival festival) {
				Festival = festival;
			}

			public Festival Festival {
				get;
				private set;
			}
		}

		public delegate void MessageShownEventHandler(FestivalCharacterMessage festivalCharacterMessage);

		public event MessageShownEventHandler MessageShownEvent;

		/// <summary>
		/// Saved as an int under StateKey, so reordering the members changes the meaning of saved
		/// values.
		/// </summary>
		enum State {
			NotShown,
			Showing,
			Shown
		}

		const string StateKey = "State";

		Festival _festival;
		FestivalCharacterMessageProperties _props;
		State _state;

		public FestivalCharacterMessage(FestivalCharacterMessageProperties festivalCharacterMessageProperties, Festival festival) : base(festivalCharacterMessageProperties) {
			_props = festivalCharacterMessageProperties;
			_state = State.NotShown;
			_festival = festival;
			_festival.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;
		}

		public FestivalCharacterMessage(StorageDictionary storage, FestivalCharacterMessageProperties festivalCharacterMessageProperties) : base(storage, festivalCharacterMessageProperties) {
			_props = festivalCharacterMessageProperties;
			// A missing key restores as NotShown.
			_state = (State)storage.Get(StateKey, (int)State.NotShown);
			if (_state == State.Showing)
				_state = State.NotShown; // We don't wanna lose the message in case the game is closed during popup
		}

		void FireMessageShownEvent() {
			if (MessageShownEvent != null)
				MessageShownEvent(this);
		}

		public override FestivalActivityType Type => FestivalActivityType.FestivalCharacterMessage;

		public bool MessageShown => _state == State.Shown;

		void Setup(Festival festival) {
			_festival = festival;

			if (_state == State.Shown)
				return;
			
			_festival.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;
			TryShowingMessage();
		}

		void TryShowingMessage() {
			if (_state != State.NotShown)
				return;

			var worldMapController = SingletonMonobehaviour<WorldMapController>.Instance;

			if(!worldMapController.IsWorldMapVisible) {
				_state = State.Showing;

				// The same MarkIntroAsShown is passed for all three popup callbacks, so however
				// the popup ends the message counts as shown. The state is set to Showing first,
				// so phase or map events arriving in the meantime do not request a second popup.
				SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new FestivalBuildingIntroPopupRequest(_props.Character, _props.ConcattedMessage, FestivalBuildingIntroPopupIconType.None, MarkIntroAsShown, MarkIntroAsShown, MarkIntroAsShown));
			} else {
				// can't show popup right now, wait until world map is hidden
				worldMapController.WorldMapVisibilityEvent += OnWorldMapVisibilityChanged;
			}
		}

		void MarkIntroAsShown() {
			_state = State.Shown;

			// When configured, tries the festival building popup first and falls back to the
			// festival popup on the Delivery tab only if that request was not made.
			if (_props.OpenFestivalPopupAfterMessages) 
				if (!FestivalBuildingPopupRequest.DoRequestIfAvailable())
					FestivalPopupRequest.DoRequestIfAvailable(FestivalPopupTab.Delivery);

			FireMessageShownEvent();
		}

		void OnFestivalPhaseChanged(Festival festival, FestivalPhase oldPhase, FestivalPhase newPhase) {
			// Membership is checked by reference, so this asks whether this particular instance
			// belongs to each phase.
			bool wasInOldPhase = oldPhase != null && oldPhase.GetFirstActivity<FestivalCharacterMessage>(x => x == this) != null;
			bool isInNewPhase = newPhase != null && newPhase.GetFirstActivity<FestivalCharacterMessage>(x => x == this) != null;

			// Leaving the phase removes both handlers; removing the map handler when it was never
			// added does nothing in C#.
			if (wasInOldPhase && !isInNewPhase) {
				festival.FestivalPhaseChangedEvent -= OnFestivalPhaseChanged;
				SingletonMonobehaviour<WorldMapController>.Instance.WorldMapVisibilityEvent -= OnWorldMapVisibilityChanged;
			}
			else if (isInNewPhase) {
				TryShowingMessage();
			}
		}

		void OnWorldMapVisibilityChanged(bool visible, bool isVisitingMode) {
			if (!visible) {
				SingletonMonobehaviour<WorldMapController>.Instance.WorldMapVisibilityEvent -= OnWorldMapVisibilityChanged;
				TryShowingMessage();
			}
		}

		public override void ResolveDependencies(IDependencies dependencies) {
			base.ResolveDependencies(dependencies);

			var festivalCharacterMessageDependencies = (Dependencies)dependencies;
			_festival = festivalCharacterMessageDependencies.Festival;

			// An already shown message subscribes to nothing, so it never reacts to later phase
			// changes.
			if(_state == State.Shown)
				return;

			_festival.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;

			TryShowingMessage();
		}

		public override StorageDictionary Serialize() {
			var storage = base.Serialize();
			// Showing is written as is, but the storage constructor reads it back as NotShown.
			storage.Set(StateKey, (int)_state);
			return storage;
		}
	}
}
