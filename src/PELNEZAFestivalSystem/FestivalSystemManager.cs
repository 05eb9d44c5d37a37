using System;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using PELNEZA;
using UnityEngine;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Keeps the festival system's state in the game storage under its own key. It loads the
    /// festivals of the shipped balance data and the saved state when it starts, and drives the
    /// director every frame. It puts the festival's balloons on the island's cars and shows the
    /// reward once the festival has reached its end.
    /// </summary>
    public class FestivalSystemManager : SingletonMonobehaviour<FestivalSystemManager>
    {
        private const string StorageKey = "FestivalSystemManager";
        private const string FestivalDirectorKey = "FestivalDirector";
        private const string FestivalSystemKey = "festivalSystem";
        private const string HintBalloonFactoryKey = "HintBalloonFactory";
        private const float BalloonCheckSeconds = 5f;

        private FestivalHintBalloonFactory _hintBalloonFactory;
        private Balloon _currencyBalloon;
        private float _nextBalloonCheck;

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
            _hintBalloonFactory = new FestivalHintBalloonFactory(storage.GetStorageDict(HintBalloonFactoryKey));
            FestivalDirector.FestivalPhaseChangedEvent += (festival, oldPhase, newPhase) => RequestRewardPopupAtTheEnd();
            HasDeserialized = true;
            if (HasDeserializedEvent != null)
                HasDeserializedEvent();
            RequestRewardPopupAtTheEnd();
        }

        private void Update()
        {
            FestivalDirector.Update();
            if (Time.time >= _nextBalloonCheck)
            {
                _nextBalloonCheck = Time.time + BalloonCheckSeconds;
                ShowBalloons();
            }
        }

        private void RequestRewardPopupAtTheEnd()
        {
            if (GetFirstRequirement<FestivalRewardAcceptedRequirement>(r => !r.IsCompleted) != null)
                PopupManager.Instance.RequestPopup(new FestivalRewardPopupRequest(FestivalDirector.CurrentFestival));
        }

        /// <summary>
        /// A hint balloon when its factory has one, else the phase's next currency balloon, on a car
        /// that carries none.
        /// </summary>
        private void ShowBalloons()
        {
            var vehicle = FindObjectsOfType<Vehicle>().FirstOrDefault(v => v.Balloon == null);
            if (vehicle == null)
                return;
            if (_hintBalloonFactory.CanProduce())
            {
                vehicle.ShowBalloon(_hintBalloonFactory.Produce());
                return;
            }

            var balloons = GetFirstActivity<FestivalBalloons>();
            if (_currencyBalloon != null || balloons == null || (_currencyBalloon = balloons.CreateBalloon(FestivalDirector.CurrentFestival.Wallet)) == null)
                return;
            _currencyBalloon.CollectedEvent += balloon => _currencyBalloon = null;
            _currencyBalloon.ExpiredEvent += balloon => _currencyBalloon = null;
            vehicle.ShowBalloon(_currencyBalloon);
        }

        /// <summary>
        /// Writes the festival state into the game storage, where Storage.SaveAll persists it.
        /// </summary>
        public void Serialize()
        {
            var storage = new StorageDictionary(Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey));
            if (!HasDeserialized)
                return;
            storage.Set(FestivalDirectorKey, FestivalDirector);
            storage.Set(HintBalloonFactoryKey, _hintBalloonFactory);
        }
    }
}
