/*
 * Keeps at most one current festival, chosen from the configured list by DateTimeWrapper.UtcNow,
 * and drives it from Update. Each Update first stops and drops a current festival whose expiry has
 * come. If none is current, it then starts the first configured festival whose window holds now,
 * and finally it updates the current festival. SetCurrentFestival moves the stop and phase-change
 * subscriptions onto the new festival, so the director's events only ever relay the current one. A
 * festival restored from the save becomes current without Start or FestivalStartedEvent, and it is
 * the only thing saved.
 */
using System;
using System.Linq;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Starts each festival at its start date and stops it at its expiry date, by the
    /// DateTimeWrapper clock, and passes on the current festival's events. A festival that ended
    /// early stays current, inactive, until it expires, so it does not start again.
    /// </summary>
    public class FestivalDirector : ICanSerialize, IHaveFestivalNotifications
    {
        private const string CurrentFestivalKey = "CurrentFestival";

        public delegate void FestivalStartedEventHandler(Festival festival);

        public event FestivalStartedEventHandler FestivalStartedEvent;

        public event Festival.FestivalStoppedEventHandler FestivalStoppedEvent;

        public event Festival.FestivalPhaseChangedEventHandler FestivalPhaseChangedEvent;

        private readonly FestivalSystemProperties _props;

        public FestivalDirector(FestivalSystemProperties props, Properties properties, StorageDictionary storage)
        {
            _props = props;
            // The restored festival is made current but not started again.
            if (storage.Contains(CurrentFestivalKey))
                SetCurrentFestival(new Festival(storage.GetStorageDict(CurrentFestivalKey), properties));
        }

        public Festival CurrentFestival { get; private set; }

        public void Update()
        {
            var now = DateTimeWrapper.UtcNow;
            // Expiry is checked before selection, so when one festival ends at the moment another
            // begins, the handover happens in a single Update.
            if (CurrentFestival != null && now >= CurrentFestival.Props.ExpireDate)
            {
                CurrentFestival.Stop();
                SetCurrentFestival(null);
            }

            if (CurrentFestival == null)
            {
                // The window is half-open, from StartDate up to but not including ExpireDate. For
                // example, with a start of 10:00 and an expiry of 12:00, at 12:00 the festival is
                // stopped above and fails this test. When windows overlap, the first in configured
                // order wins.
                var props = _props.FestivalProperties.FirstOrDefault(f => f.StartDate <= now && now < f.ExpireDate);
                if (props != null)
                {
                    // The subscriptions are made before Start, so events raised during Start are
                    // already relayed.
                    SetCurrentFestival(new Festival(props));
                    CurrentFestival.Start();
                    if (FestivalStartedEvent != null)
                        FestivalStartedEvent(CurrentFestival);
                }
            }

            // This also runs in the same Update that started the festival.
            if (CurrentFestival != null)
                CurrentFestival.Update();
        }

        /// <summary>
        /// The notifications of the running festival's phase and the pre-festival ones of the
        /// next festival to start.
        /// </summary>
        public IFestivalNotification[] GetNotifications<TTranslationArg>(CreateFestivalNotification createFestivalNotification, ILocalizer<TTranslationArg> localizer)
        {
            // The festival with the earliest StartDate after now, or null if there is none.
            var coming = _props.FestivalProperties.Where(f => f.StartDate > DateTimeWrapper.UtcNow).OrderBy(f => f.StartDate).FirstOrDefault();
            // Entries that are null, meaning no running phase or no coming festival, are dropped
            // before collecting.
            var owners = new IHaveFestivalNotifications[] { CurrentFestival != null ? CurrentFestival.CurrentPhase : null, coming };
            return owners.Where(o => o != null).SelectMany(o => o.GetNotifications(createFestivalNotification, localizer)).ToArray();
        }

        private void SetCurrentFestival(Festival festival)
        {
            // Unsubscribing the old festival keeps a replaced festival's events from reaching the
            // director's listeners.
            if (CurrentFestival != null)
            {
                CurrentFestival.FestivalStoppedEvent -= OnFestivalStopped;
                CurrentFestival.FestivalPhaseChangedEvent -= OnFestivalPhaseChanged;
            }

            CurrentFestival = festival;
            if (festival != null)
            {
                festival.FestivalStoppedEvent += OnFestivalStopped;
                festival.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;
            }
        }

        private void OnFestivalStopped(Festival festival)
        {
            if (FestivalStoppedEvent != null)
                FestivalStoppedEvent(festival);
        }

        private void OnFestivalPhaseChanged(Festival festival, FestivalPhase oldPhase, FestivalPhase newPhase)
        {
            if (FestivalPhaseChangedEvent != null)
                FestivalPhaseChangedEvent(festival, oldPhase, newPhase);
        }

        public StorageDictionary Serialize()
        {
            var storage = new StorageDictionary();
            storage.SetOrRemove(CurrentFestivalKey, CurrentFestival);
            return storage;
        }
    }
}
