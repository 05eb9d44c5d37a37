using System;
using IXBERO.Core;
using IXBERO.Storage;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Keeps the festival system's state in the game storage under its own key. It loads the
    /// festivals of the shipped balance data and the saved state when it starts, and drives the
    /// director every frame.
    /// </summary>
    public class FestivalSystemManager : SingletonMonobehaviour<FestivalSystemManager>
    {
        private const string StorageKey = "FestivalSystemManager";
        private const string FestivalDirectorKey = "FestivalDirector";
        private const string FestivalSystemKey = "festivalSystem";

        public delegate void HasDeserializedEventHandler();

        public event HasDeserializedEventHandler HasDeserializedEvent;

        public bool HasDeserialized { get; private set; }

        public FestivalDirector FestivalDirector { get; private set; }

        public bool IsFestivalActive
        {
            get { return FestivalDirector != null && FestivalDirector.CurrentFestival != null && FestivalDirector.CurrentFestival.IsActive; }
        }

        /// <summary>
        /// The first matching activity of the current phase; null when no festival is active.
        /// </summary>
        public T GetFirstActivity<T>(Predicate<T> match = null) where T : FestivalActivity
        {
            return IsFestivalActive ? FestivalDirector.CurrentFestival.CurrentPhase.GetFirstActivity(match) : null;
        }

        /// <summary>
        /// The first matching requirement of the current phase; null when no festival is active.
        /// </summary>
        public T GetFirstRequirement<T>(Predicate<T> match = null) where T : FestivalPhaseTransitionRequirement
        {
            return IsFestivalActive ? FestivalDirector.CurrentFestival.CurrentPhase.GetFirstRequirement(match) : null;
        }

        private void Start()
        {
            var properties = new Properties(CombinedPropertiesDictionary.Shipped);
            var storage = new StorageDictionary(Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey));
            FestivalDirector = new FestivalDirector(properties.GetProperties<FestivalSystemProperties>(FestivalSystemKey), properties, storage.GetStorageDict(FestivalDirectorKey));
            HasDeserialized = true;
            if (HasDeserializedEvent != null)
                HasDeserializedEvent();
        }

        private void Update()
        {
            FestivalDirector.Update();
        }

        /// <summary>
        /// Writes the festival state into the game storage, where Storage.SaveAll persists it.
        /// </summary>
        public void Serialize()
        {
            var storage = new StorageDictionary(Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey));
            if (HasDeserialized)
                storage.Set(FestivalDirectorKey, FestivalDirector);
        }
    }
}
