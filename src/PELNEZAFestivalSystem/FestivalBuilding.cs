/*
 * Drives a festival building through construction, moving, hiding, demolition and the phases of a
 * running festival, keeping its child attractions, character animations, terrain, delivery icon
 * and entrance token generator in step. During construction a scheduled routine reveals the
 * children as the build progresses. When construction completes, or when the festival manager
 * finishes deserializing after a load, the building subscribes to the festival director's stop and
 * phase-change events. Each phase change then decides whether the building belongs to the
 * festival, which attraction is broken, and whether an entrance generator should exist. The
 * generator is saved with the building and rebuilt on load, and the tile is destroyed when the
 * festival stops.
 */
using System.Collections;
using System.Collections.Generic;
using SparkLinq;
using Tweening;
using LanvoRix;
using PELNEZA;
using PELNEZAEnums;
using IXBERO.Core;
using IXBERO.Scheduling;
using UnityEngine;

namespace PELNEZAFestivalSystem
{
    public class FestivalBuilding : PELNEZABuilding
    {
        /// <summary>
        /// Key for the entrance generator's state in the building's save values. OnSerialize writes
        /// or removes it depending on whether a generator exists, so its presence on load means one
        /// existed.
        /// </summary>
        private const string EntranceProfitGeneratorKey = "EntranceProfitGenerator";

        [SerializeField]
        private FestivalBuildingChild[] _children;
        [SerializeField]
        private AnimatedSprite[] _characterAnimations;
        [SerializeField]
        private GridTileIconManager _entranceGridTileIconManager;
        [SerializeField]
        private PlingManager _entrancePlingManager;
        [SerializeField]
        private GameObject[] _terrainObjects;

        /// <summary>
        /// Kept so the routine can be stopped when construction completes, the tile hides, the
        /// object is destroyed or the routine restarts.
        /// </summary>
        private IEnumerator _constructionAnimationRoutine;
        /// <summary>
        /// Non-null while a delivery icon is set on the tile.
        /// </summary>
        private FestivalDeliveryGridTileIcon _deliveryIcon;
        /// <summary>
        /// Null when the building has no entrance generator. In OnFestivalPhaseChanged a non-null
        /// value also counts as the old phase having a generator activity.
        /// </summary>
        private FestivalBuildingTokenGenerator _entranceProfitGenerator;
        /// <summary>
        /// Held so OnDestroy can unsubscribe from the same director it subscribed to.
        /// </summary>
        private FestivalDirector _festivalDirector;

        protected override void Awake()
        {
            base.Awake();
            // Characters start hidden and appear only once construction or festival state shows
            // them.
            HideAnimatedCharacters();
        }

        protected override void OnDestroy()
        {
            // The manager may already be gone at destruction, so the handler is removed only while
            // it is available. The handler is added only in OnDeserialized, while waiting for the
            // manager to load.
            if (SingletonMonobehaviour<FestivalSystemManager>.IsAvailable)
            {
                var festivalManager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
                festivalManager.HasDeserializedEvent -= OnFestivalManagerHasDeserialized;
            }

            if (_festivalDirector != null)
            {
                _festivalDirector.FestivalStoppedEvent -= OnFestivalStopped;
                _festivalDirector.FestivalPhaseChangedEvent -= OnFestivalPhaseChanged;
                _festivalDirector = null;
            }

            // Unlike the other StopRoutine calls, this one checks that the scheduler is available,
            // because it may not be at destruction.
            if (_constructionAnimationRoutine != null && SingletonMonobehaviour<Scheduler>.IsAvailable)
            {
                SingletonMonobehaviour<Scheduler>.Instance.StopRoutine(_constructionAnimationRoutine);
                _constructionAnimationRoutine = null;
            }

            DestroyEntranceProfitGenerator();
            base.OnDestroy();
        }

        public override Sprite PopupIconSprite { get { return SingletonMonobehaviour<FestivalUIAssetCollection>.Instance.GetAsset(FestivalUISpriteType.FestivalBuildingPreview); } }

        protected override void OnDemolishStarted()
        {
            base.OnDemolishStarted();
            // Demolishing pauses the generator and the visuals, and OnDemolishCancelled resumes
            // both.
            if (_entranceProfitGenerator != null)
            {
                _entranceProfitGenerator.StartDemolishing();
            }
            StopAnimatingChildren();
            HideAnimatedCharacters();
        }

        protected override void OnDemolishCancelled()
        {
            base.OnDemolishCancelled();
            if (_entranceProfitGenerator != null)
            {
                _entranceProfitGenerator.StopDemolishing();
            }
            StartAnimatingChildren();
            ShowAnimatedCharacters();
        }

        protected override void OnSerialize(Dictionary<string, object> values)
        {
            base.OnSerialize(values);
            var storageDict = new StorageDictionary(values);
            // When there is no generator the key is dropped, so a destroyed generator is not
            // restored on load.
            storageDict.SetOrRemove(EntranceProfitGeneratorKey, _entranceProfitGenerator);
        }

        protected override void OnDeserialize(Dictionary<string, object> values)
        {
            base.OnDeserialize(values);
            var storage = new StorageDictionary(values);
            // Only the stored state is rebuilt here. The generator has no wallet, activity or icon
            // dependencies yet, and it is not started until OnFestivalManagerHasDeserialized
            // resolves them.
            if (storage.Contains(EntranceProfitGeneratorKey))
            {
                _entranceProfitGenerator = new FestivalBuildingTokenGenerator(storage.GetStorageDict(EntranceProfitGeneratorKey));
            }
        }

        protected override void OnDeserialized()
        {
            base.OnDeserialized();
            // States other than Constructing and Normal get no visual setup here.
            switch (State)
            {
                case BuildingState.Constructing:
                    StartConstructionAnimation();
                    break;
                case BuildingState.Normal:
                    ShowChildren();
                    var festivalManager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
                    // Membership and phase need festival state. If the manager loads after this
                    // building, the work waits for its event, and the handler then unsubscribes
                    // itself.
                    if (festivalManager.HasDeserialized)
                    {
                        OnFestivalManagerHasDeserialized();
                    }
                    else
                    {
                        festivalManager.HasDeserializedEvent += OnFestivalManagerHasDeserialized;
                    }
                    break;
            }
        }

        protected override void OnGridTileStatusChanged(GridTile.Status oldStatus)
        {
            base.OnGridTileStatusChanged(oldStatus);
            // Going from Preview to Created is a fresh placement, so construction starts and the
            // build is logged. Going from Moving to Created drops a moved building, so animations
            // resume. Entering Moving pauses them.
            switch (tile.status)
            {
                case GridTile.Status.Created:
                    switch (oldStatus)
                    {
                        case GridTile.Status.Preview:
                            StartConstructionAnimation();
                            Analytics.LogEvent("festival_terrain_built");
                            break;
                        case GridTile.Status.Moving:
                            StartAnimatingChildren();
                            ShowAnimatedCharacters();
                            break;
                    }
                    break;
                case GridTile.Status.Moving:
                    StopAnimatingChildren();
                    HideAnimatedCharacters();
                    break;
            }
        }

        protected override void OnConstructionCompleted()
        {
            base.OnConstructionCompleted();
            // The reveal routine ends with construction. The children are then shown or hidden
            // below according to festival membership.
            if (_constructionAnimationRoutine != null)
            {
                SingletonMonobehaviour<Scheduler>.Instance.StopRoutine(_constructionAnimationRoutine);
                _constructionAnimationRoutine = null;
            }

            var festivalManager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
            _festivalDirector = festivalManager.FestivalDirector;
            // Buildings finished during play subscribe here; loaded Normal buildings subscribe in
            // OnFestivalManagerHasDeserialized instead.
            _festivalDirector.FestivalStoppedEvent += OnFestivalStopped;
            _festivalDirector.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;

            if (IsBuildingPartOfCurrentFestival(festivalManager))
            {
                ShowChildren();
                StartAnimatingChildren();
                ShowAnimatedCharacters();
                // Applies the broken attraction of the phase already in progress, so a newly
                // finished building matches it.
                BreakDownAttraction(festivalManager.FestivalDirector.CurrentFestival.CurrentPhase);
            }
            else
            {
                HideChildren();
                HideAnimatedCharacters();
            }

            // Unlike the phase-change path, this takes the manager's first token generator
            // activity without matching the building name.
            var festivalTokenGenerator = festivalManager.GetFirstActivity<FestivalTokenGenerator>();
            // A generator needs an active festival, a token generator activity, and a building
            // that is in the Normal state, not upgrading, and activated if it is activatable.
            if (festivalManager.IsFestivalActive && festivalTokenGenerator != null && FestivalBuildingIsNormalState())
            {
                CreateEntranceProfitGenerator(festivalManager, festivalTokenGenerator);
            }

            UpdateFestivalDeliveryIcon();
        }

        protected override void OnGridTileHiddenChanged()
        {
            base.OnGridTileHiddenChanged();
            // Hiding stops everything, including the construction routine and the terrain. Showing
            // restores the terrain and then restarts whatever the current state needs. The show
            // helpers return early while tile.hidden is true, so they act only in the unhide
            // branch.
            if (tile.hidden)
            {
                if (_constructionAnimationRoutine != null)
                {
                    SingletonMonobehaviour<Scheduler>.Instance.StopRoutine(_constructionAnimationRoutine);
                    _constructionAnimationRoutine = null;
                }
                StopAnimatingChildren();
                HideChildren();
                HideAnimatedCharacters();
                HideTerrain();
            }
            else
            {
                ShowTerrain();
                switch (State)
                {
                    case BuildingState.Constructing:
                        StartConstructionAnimation();
                        break;
                    case BuildingState.Normal:
                        ShowChildren();
                        StartAnimatingChildren();
                        ShowAnimatedCharacters();
                        UpdateFestivalDeliveryIcon();
                        break;
                }
            }
        }

        /// <summary>
        /// Restarts the reveal routine from the beginning. A previous run is stopped first, so two
        /// routines never reveal children at once. It does nothing while the tile is hidden, and
        /// unhiding calls it again.
        /// </summary>
        private void StartConstructionAnimation()
        {
            if (tile.hidden)
            {
                return;
            }

            if(_constructionAnimationRoutine!=null)
            {
                SingletonMonobehaviour<Scheduler>.Instance.StopRoutine(_constructionAnimationRoutine);
            }
            // The field is assigned inside the call so the stored enumerator is the same one the
            // scheduler runs and can later stop.
            SingletonMonobehaviour<Scheduler>.Instance.StartRoutine(_constructionAnimationRoutine = ConstructionAnimationRoutine(), gameObject);
        }

        private IEnumerator ConstructionAnimationRoutine()
        {
            // Everything is hidden first, so a restart, for example after unhiding, reveals the
            // children again from the start of the order.
            HideChildren();
            HideAnimatedCharacters();

            // A sorted copy leaves the _children order unchanged for the other methods.
            var children = new List<FestivalBuildingChild>(_children);
            children.Sort((a, b) => a.MinConstructionCompletionPercentage.CompareTo(b.MinConstructionCompletionPercentage));

            var childrenLength = children.Count;
            for (int i = 0; i < childrenLength; i++)
            {
                var child = children[i];
                // Game time still needed before the build reaches this child's fraction:
                // constructionTime times the fraction, minus the time already spent. Example:
                // constructionTime 100 and ConstructionTimeLeft 70 give 30 spent. A child at 0.5
                // waits 50 - 30 = 20, while a child at 0.2 gives -10 and is shown at once. The
                // value is recomputed after each wait, so later children use the updated time
                // left.
                var remainingTimeToMinCompletionPct = constructionTime * child.MinConstructionCompletionPercentage - (constructionTime - ConstructionTimeLeft);
                if (remainingTimeToMinCompletionPct > 0)
                {
                    // Waits by yielding the game time at which this child is due.
                    yield return Timing.GameTime + remainingTimeToMinCompletionPct;
                }
                child.ShowBuilding();
            }

            // This runs only if the routine reaches the end. OnConstructionCompleted stops it, so
            // animation may instead start from the festival checks there.
            StartAnimatingChildren();
        }

        private void StartAnimatingChildren()
        {
            // Hidden tiles never start animating; the callers that unhide restart the animation
            // themselves.
            if (tile.hidden)
            {
                return;
            }

            for (int i = 0, iEnd = _children.Length; i < iEnd; i++)
            {
                _children[i].StartAnimating();
            }
        }

        private void StopAnimatingChildren()
        {
            // There is no hidden check here, so stopping works while the tile is hidden.
            for (int i = 0, iEnd = _children.Length; i < iEnd; i++)
            {
                _children[i].StopAnimating();
            }
        }

        private void ShowChildren()
        {
            if (tile.hidden)
            {
                return;
            }

            for (int i = 0, iEnd = _children.Length; i < iEnd; i++)
            {
                _children[i].ShowBuilding();
            }
        }

        private void ShowAnimatedCharacters()
        {
            if (tile.hidden)
            {
                return;
            }

            for (int i = 0, iEnd = _characterAnimations.Length; i < iEnd; i++)
            {
                var animation = _characterAnimations[i];
                animation.gameObject.SetActive(true);
                animation.Play();
            }
        }

        private void ShowTerrain()
        {
            for (int i = 0, iEnd = _terrainObjects.Length; i < iEnd; i++)
            {
                _terrainObjects[i].SetActive(true);
            }
        }

        private void HideChildren()
        {
            for (int i = 0, iEnd = _children.Length; i < iEnd; i++)
            {
                _children[i].HideBuilding();
            }
        }

        private void HideAnimatedCharacters()
        {
            for (int i = 0, iEnd = _characterAnimations.Length; i < iEnd; i++)
            {
                var animation = _characterAnimations[i];
                animation.gameObject.SetActive(false);
                animation.Stop();
            }
        }

        private void HideTerrain()
        {
            for (int i = 0, iEnd = _terrainObjects.Length; i < iEnd; i++)
            {
                _terrainObjects[i].SetActive(false);
            }
        }

        /// <summary>
        /// Runs once the manager has loaded, either called directly from OnDeserialized or through
        /// the manager's event. It unsubscribes first, so a later event does not run it again.
        /// </summary>
        private void OnFestivalManagerHasDeserialized()
        {
            var festivalManager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
            festivalManager.HasDeserializedEvent -= OnFestivalManagerHasDeserialized;

            _festivalDirector = festivalManager.FestivalDirector;
            _festivalDirector.FestivalStoppedEvent += OnFestivalStopped;
            _festivalDirector.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;

            // OnDeserialized has already shown the children, so only the broken attraction,
            // animation and characters are set here.
            if (IsBuildingPartOfCurrentFestival(festivalManager))
            {
                // BreakDownAttraction treats a null phase as nothing to break.
                BreakDownAttraction(festivalManager.IsFestivalActive ? festivalManager.FestivalDirector.CurrentFestival.CurrentPhase : null);
                StartAnimatingChildren();
                ShowAnimatedCharacters();
            }
            else
            {
                HideChildren();
                HideAnimatedCharacters();
            }

            var festivalTokenGenerator = festivalManager.GetFirstActivity<FestivalTokenGenerator>();
            if (festivalManager.IsFestivalActive && festivalTokenGenerator != null && FestivalBuildingIsNormalState())
            {
                // A generator restored in OnDeserialize lacks its dependencies, so they are
                // resolved from the current festival before it starts. Otherwise a fresh generator
                // is created.
                if (_entranceProfitGenerator != null)
                {
                    var generatorDependencies = new FestivalBuildingTokenGenerator.Dependencies(gameObject, _entranceGridTileIconManager, _entrancePlingManager, festivalManager.FestivalDirector.CurrentFestival.Wallet, festivalTokenGenerator);
                    _entranceProfitGenerator.ResolveDependencies(generatorDependencies);
                    InitEntranceProfitGenerator();
                }
                else
                {
                    CreateEntranceProfitGenerator(festivalManager, festivalTokenGenerator);
                }
            }

            UpdateFestivalDeliveryIcon();
        }

        private void OnFestivalPhaseChanged(Festival festival, FestivalPhase oldPhase, FestivalPhase newPhase)
        {
            UpdateFestivalDeliveryIcon();

            var festivalManager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
            if (IsBuildingPartOfCurrentFestival(festivalManager))
            {
                // The children are shown and animated only when there was no old phase or it had
                // no building requirement. When the old phase already required a building, they
                // are left as they are.
                if (oldPhase == null || oldPhase.GetFirstRequirement<FestivalBuildingRequirement>() == null)
                {
                    ShowChildren();
                    StartAnimatingChildren();
                    ShowAnimatedCharacters();
                }

                // The old delivery's broken attraction is repaired before the new phase's one is
                // broken, so when both name the same child it ends up broken.
                var oldDelivery = oldPhase != null ? oldPhase.GetFirstRequirement<FestivalDeliveryRequirement>() : null;
                if (oldDelivery != null)
                {
                    if (oldDelivery.Props.BrokenAttraction.HasValue)
                    {
                        _children.First(x => x.Type == oldDelivery.Props.BrokenAttraction).Repair();
                    }
                }

                BreakDownAttraction(newPhase);
            }
            else
            {
                // Buildings that do not belong to the festival stop animating and hide their
                // children and characters.
                StopAnimatingChildren();
                HideChildren();
                HideAnimatedCharacters();
            }

            var festivalTokenGeneratorActivity = _entranceProfitGenerator == null ? null : _entranceProfitGenerator.FestivalActivity;
            // Each phase has its own generator activity, so the new phase's one of this building
            // counts; matching the old instance never found one, and no generator ever began.
            FestivalTokenGenerator newFestivalTokenGeneratorActivity = newPhase == null ? null : newPhase.GetFirstActivity<FestivalTokenGenerator>(x => x.Props.BuildingName == CachedName);
            var oldPhaseHasActivity = festivalTokenGeneratorActivity != null;
            var currentPhaseHasActivity = newFestivalTokenGeneratorActivity != null;
            // The generator changes only when its existence differs from the new phase's activity.
            // Example: if a generator exists and the new phase has no activity for this building,
            // it is destroyed. If none exists and the phase has one, it is created when the
            // building is in its normal state. Serialize then saves the change.
            if (oldPhaseHasActivity != currentPhaseHasActivity)
            {
                if (FestivalBuildingIsNormalState() && currentPhaseHasActivity)
                {
                    CreateEntranceProfitGenerator(festivalManager, newFestivalTokenGeneratorActivity);
                }
                else
                {
                    DestroyEntranceProfitGenerator();
                }
                Serialize();
            }
        }

        private void OnFestivalStopped(Festival festival)
        {
            DestroyEntranceProfitGenerator();
            // Removes this building's tile from its island once the festival ends, after the
            // generator's routine and handlers are released.
            IsometricIsland.GetParent(this).destroyer.DestroyTile(tile);
        }

        /// <summary>
        /// Breaks the child whose Type matches the phase's delivery requirement. A null phase, no
        /// delivery, or no broken attraction leaves the children as they are.
        /// </summary>
        private void BreakDownAttraction(FestivalPhase currentPhase)
        {
            FestivalDeliveryRequirement delivery = currentPhase != null ? currentPhase.GetFirstRequirement<FestivalDeliveryRequirement>() : null;
            if (delivery != null)
            {
                if (delivery.Props.BrokenAttraction.HasValue)
                {
                    _children.First(x => x.Type == delivery.Props.BrokenAttraction).BreakDown();
                }
            }
        }

        /// <summary>
        /// The icon is replaced, not updated: an existing one is removed, and a new one is set and
        /// initialised with the current festival and delivery. The delivery requirement comes from
        /// the manager and is not filtered by building. When either condition fails, an existing
        /// icon is removed.
        /// </summary>
        private void UpdateFestivalDeliveryIcon()
        {
            var festivalManager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
            var buildingPartOfCurrentFestival = IsBuildingPartOfCurrentFestival(festivalManager);
            Festival currentFestival = festivalManager.IsFestivalActive ? festivalManager.FestivalDirector.CurrentFestival : null;
            FestivalDeliveryRequirement delivery = festivalManager.GetFirstRequirement<FestivalDeliveryRequirement>();
            var buildingHasDelivery = currentFestival != null && delivery != null;

            if (buildingHasDelivery && buildingPartOfCurrentFestival)
            {
                if (_deliveryIcon != null)
                {
                    _gridTileIconManager.RemoveIcon(GridTileIconType.FestivalDelivery);
                }
                _deliveryIcon = _gridTileIconManager.SetIcon<FestivalDeliveryGridTileIcon>(GridTileIconType.FestivalDelivery);
                _deliveryIcon.Init(currentFestival, delivery);
            }
            else if (_deliveryIcon != null)
            {
                if (!buildingHasDelivery || !buildingPartOfCurrentFestival)
                {
                    _gridTileIconManager.RemoveIcon(GridTileIconType.FestivalDelivery);
                    _deliveryIcon = null;
                }
            }
        }

        /// <summary>
        /// Does nothing when a generator already exists, so repeated completion or phase callbacks
        /// never create a second one.
        /// </summary>
        private void CreateEntranceProfitGenerator(FestivalSystemManager festivalManager, FestivalTokenGenerator activity)
        {
            if (_entranceProfitGenerator == null)
            {
                var generatorDependencies = new FestivalBuildingTokenGenerator.Dependencies(gameObject, _entranceGridTileIconManager, _entrancePlingManager, festivalManager.FestivalDirector.CurrentFestival.Wallet, activity);
                _entranceProfitGenerator = new FestivalBuildingTokenGenerator(generatorDependencies);
                InitEntranceProfitGenerator();
            }
        }

        /// <summary>
        /// Handlers are attached before the profit routine starts. DestroyEntranceProfitGenerator
        /// detaches the same four.
        /// </summary>
        private void InitEntranceProfitGenerator()
        {
            _entranceProfitGenerator.IconClickedEvent += OnIconClicked;
            _entranceProfitGenerator.ProfitStartedEvent += OnProfitStarted;
            _entranceProfitGenerator.ProfitCollectedEvent += OnProfitCollected;
            _entranceProfitGenerator.ProfitGeneratedEvent += OnProfitGenerated;
            _entranceProfitGenerator.StartProfitRoutine();
        }

        /// <summary>
        /// Stops the routine and detaches the handlers before dropping the reference; does nothing
        /// when there is no generator.
        /// </summary>
        private void DestroyEntranceProfitGenerator()
        {
            if (_entranceProfitGenerator != null)
            {
                _entranceProfitGenerator.StopProfitRoutine();
                _entranceProfitGenerator.IconClickedEvent -= OnIconClicked;
                _entranceProfitGenerator.ProfitStartedEvent -= OnProfitStarted;
                _entranceProfitGenerator.ProfitCollectedEvent -= OnProfitCollected;
                _entranceProfitGenerator.ProfitGeneratedEvent -= OnProfitGenerated;
                _entranceProfitGenerator = null;
            }
        }

        /// <summary>
        /// True when the building is not upgrading, is activated if it can be activated, and is in
        /// the Normal state.
        /// </summary>
        private bool FestivalBuildingIsNormalState()
        {
            return !IsUpgrading && (!activatable || Activated) && State == BuildingState.Normal;
        }

        private void OnIconClicked()
        {
            // Clicking the generator's icon acts as a click on the building.
            ClickHandler(gameObject);
        }

        private void OnProfitStarted()
        {
            // Each profit event saves the building so the generator state written in OnSerialize
            // stays current.
            Serialize();
        }

        private void OnProfitGenerated()
        {
            Serialize();
        }

        private void OnProfitCollected()
        {
            Serialize();
        }

        /// <summary>
        /// True only during an active festival whose requirements include a building requirement
        /// naming this building's CachedName.
        /// </summary>
        private bool IsBuildingPartOfCurrentFestival(FestivalSystemManager festivalManager)
        {
            return festivalManager.IsFestivalActive && festivalManager.GetFirstRequirement<FestivalBuildingRequirement>(x => x.Props.BuildingName == CachedName) != null;
        }
    }
}
