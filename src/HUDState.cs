/*
 * Drives the main game HUD by subscribing to game-wide managers (game state, sales, ad effects,
 * video ads, starter deals, builder, dependency tree, festivals, world map, daily quests) and
 * turning each notification into a call on its HUDView. Start and Init wire these subscriptions
 * and push current values once, so the view is correct before the first event arrives. OnDestroy
 * removes them, checking each manager's availability first. GameStateValueChanged is the shared
 * redraw path for balance, level and city stats, and UpdateAll replays its keys. The public Open
 * and Toggle methods mostly just request a popup from PopupManager.
 */
using System;
using System.Collections.Generic;
using VideoAds = PELNEZA.HUDVideoAdsManager;
using PELNEZAFestivalSystem;
using PELNEZA.Translation;
using Engine.DependencyTree;
using UnityEngine;
using IXBERO.Core;
using LanvoRix;

public class HUDState : State
{
    /// <summary>
    /// Looked up once in Init with FindObjectOfType and may stay null; QuitTutorial checks for that
    /// before using it.
    /// </summary>
    private PELNEZATutorialManager _tutorial;

    /// <summary>
    /// When true, the population, happiness and worker bars show the global totals instead of the
    /// current island's values, even with the world map closed.
    /// </summary>
    public bool alwaysShowGlobalState = true;

    /// <summary>
    /// Used as seconds in the localized effect text, built with TimeSpan(0, 0, 900), which is
    /// fifteen minutes. The same number is passed to CreateEffect when a video finishes.
    /// </summary>
    private const int AdEffectDuration = 900;
    /// <summary>
    /// Built in Start and keyed by effect class, so the generic button handler can find the
    /// description text for its type parameter.
    /// </summary>
    private Dictionary<Type, ILocalizedString> _adEffectLocalizations;

    /// <summary>
    /// Kept after InitFestivalHUD so that OnDestroy unsubscribes from the same director instance it
    /// subscribed to, then clears it.
    /// </summary>
    private FestivalDirector _festivalDirector;

    public HUDState()
    {
    }

    public override bool IsHUDState
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Subscribes to world map visibility and daily quest updates, and builds the ad effect
    /// descriptions once, each combining its multiplier with the fixed duration text.
    /// </summary>
    public virtual void Start()
    {
        WorldMapController.Instance.WorldMapVisibilityEvent += OnWorldMapVisibility;

        // A method group on the current view; OnDestroy removes the same method group on the same
        // view, which equals this delegate and so detaches it.
        PELNEZADailyQuestManager.Instance.UpdatedEvent += (View as HUDView).UpdateDailyQuestButtons;

        // The second argument asks for a long time format, unlike the ShortTimeSpan used for the
        // remaining-time popup.
        var time = Localization.TimeSpan(new TimeSpan(0, 0, AdEffectDuration), true);
        _adEffectLocalizations = new Dictionary<Type, ILocalizedString>
        {
            { typeof(ExtraCollectAdEffect), Localization.Format(Localization.Key("ad_effect_collect"), Localization.Integer(ExtraCollectAdEffect.Multiplier), time) },
            { typeof(TimeAdEffect), Localization.Format(Localization.Key("ad_effect_speed"), Localization.Float(2.0, 0, false), time) }
        };
    }

    /// <summary>
    /// Registers for every notification the HUD reflects. Where a manager holds current state
    /// (sale, active ad effects, ad readiness, starter deals, festivals), it pushes that state to
    /// the view right away, so the HUD is correct before any change event fires.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Register for change notifications.
        PELNEZAGameState.Instance.ValueChangedEvent += GameStateValueChanged;

        // Register to PELNEZASaleManager notifications
        PELNEZASaleManager sm = PELNEZASaleManager.InstanceIfAvailable;
        if (sm != null)
        {
            sm.SaleChanged += OnSaleChanged;
            // A null old sale stands for "no previous sale" and is only used to replay the current
            // sale into the view.
            OnSaleChanged(null, sm.CurrentSale);
        }

        // Get reference to tutorial
        _tutorial = FindObjectOfType<PELNEZATutorialManager>();

        // Dependency tree
        if (DependencyTree.IsAvailable)
        {
            DependencyTree.Instance.DependencyAchievedChangedEvent += OnDependencyAchievedChanged;
            DependencyTree.Instance.DependencyActiveChangedEvent += OnDependencyActiveChanged;
            DependencyTree.Instance.DependencyRewardClaimedEvent += OnDependencyRewardClaimed;
        }

        // Effects already running before this state existed get their fill bars now, because
        // OnEffectStarted only reports effects that start later.
        for (int i = 0, count = PELNEZAAdEffectManager.Instance.ActiveAdEffects.Count; i < count; ++i)
        {
            this.OnAdEffectStart(PELNEZAAdEffectManager.Instance.ActiveAdEffects[i]);
        }

        // Sets the ad buttons from the current readiness before subscribing, so buttons are
        // correct even if readiness never changes afterwards.
        OnAdAvailabilityChanged();
        VideoAds.Instance.AvailabilityChangedEvent += OnAdAvailabilityChanged;
        PELNEZAAdEffectManager.Instance.OnEffectStarted += OnAdEffectStart;
        PELNEZAAdEffectManager.Instance.OnEffectEnded += OnAdEffectEnd;

        OnStarterDealsAvailableChanged(StarterDealsManager.Instance.IsActiveAndAvailable);
        StarterDealsManager.Instance.StarterDealsAvailableChangedEvent += OnStarterDealsAvailableChanged;

        // Hammer badge (build used / total)
        PELNEZABuilderManager.Instance.BuildCountChangedEvent += OnBuildCountChanged;

        // Festivals
        if (FestivalSystemManager.Instance.HasDeserialized)
        {
            // Festival data may not be loaded yet. If not, the button is hidden and
            // InitFestivalHUD runs once loading finishes.
            InitFestivalHUD();
        }
        else
        {
            (View as HUDView).SetFestivalButton(false, null, false);
            FestivalSystemManager.Instance.HasDeserializedEvent += InitFestivalHUD;
        }
    }

    /// <summary>
    /// Escape closes in steps. An open world map is hidden first. Otherwise visiting mode is left
    /// and the map hidden. Only when neither applies does the app quit.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The availability check comes before Instance is touched, so scenes without a world
            // map go straight to the quit branch.
            if (WorldMapController.IsAvailable && WorldMapController.Instance.IsWorldMapVisible)
            {
                // If we're currently viewing the world map, close it.
                WorldMapController.Instance.HideWorldMap(PELNEZAIslandsManager.Instance.CurrentIsland, true);
            }
            else if (WorldMapController.IsAvailable && WorldMapController.Instance.InVisitingMode)
            {
                // Normal mode is restored before hiding, so the map is not left in visiting mode
                // when it next opens.
                WorldMapController.Instance.SetWorldMapInNormalMode();
                WorldMapController.Instance.HideWorldMap(PELNEZAIslandsManager.Instance.CurrentIsland, true);
            }
            else
            {
                // Else, go to the quit dialog popup.
                PELNEZAApp.Quit();
            }
        }
    }

    /// <summary>
    /// Each manager may already be gone during teardown, so every removal is guarded by that
    /// manager's availability check. For standard events, removing a handler that was never added
    /// does nothing.
    /// </summary>
    protected void OnDestroy()
    {
        // Deregister for change notifications.
        if (PELNEZAGameState.IsAvailable)
        {
            PELNEZAGameState.Instance.ValueChangedEvent -= GameStateValueChanged;
        }

        // SaleManager
        if (PELNEZASaleManager.IsAvailable)
        {
            PELNEZASaleManager.Instance.SaleChanged -= OnSaleChanged;
        }

        // DailyQuestManager
        if (PELNEZADailyQuestManager.IsAvailable)
        {
            PELNEZADailyQuestManager.Instance.UpdatedEvent -= (View as HUDView).UpdateDailyQuestButtons;
        }

        if (WorldMapController.IsAvailable)
        {
            WorldMapController.Instance.WorldMapVisibilityEvent -= OnWorldMapVisibility;
        }

        if (DependencyTree.IsAvailable)
        {
            DependencyTree.Instance.DependencyAchievedChangedEvent -= OnDependencyAchievedChanged;
            DependencyTree.Instance.DependencyActiveChangedEvent -= OnDependencyActiveChanged;
            DependencyTree.Instance.DependencyRewardClaimedEvent -= OnDependencyRewardClaimed;
        }

        // StarterDealsManager
        if (StarterDealsManager.IsAvailable)
        {
            StarterDealsManager.Instance.StarterDealsAvailableChangedEvent -= OnStarterDealsAvailableChanged;
        }

        // VideoAdsManager
        if (VideoAds.IsAvailable)
        {
            VideoAds.Instance.AvailabilityChangedEvent -= OnAdAvailabilityChanged;
        }

        // PELNEZABuilderManager
        if (PELNEZABuilderManager.IsAvailable)
        {
            PELNEZABuilderManager.Instance.BuildCountChangedEvent -= OnBuildCountChanged;
        }

        // PELNEZAAdEffectManager
        if (PELNEZAAdEffectManager.IsAvailable)
        {
            PELNEZAAdEffectManager.Instance.OnEffectStarted -= OnAdEffectStart;
            PELNEZAAdEffectManager.Instance.OnEffectEnded -= OnAdEffectEnd;
        }

        // Only set if InitFestivalHUD ran; otherwise there is nothing to detach.
        if (_festivalDirector != null)
        {
            _festivalDirector.FestivalStartedEvent -= OnFestivalStarted;
            _festivalDirector.FestivalStoppedEvent -= OnFestivalStopped;
            _festivalDirector.FestivalPhaseChangedEvent -= OnFestivalPhaseChanged;
            _festivalDirector = null;
        }
    }

    /// <summary>
    /// Picks the HUD layout for this state, clears any tutorial arrow, and redraws all values only
    /// when the view is opened. The reward badge is recounted on every entry.
    /// </summary>
    public override void Enter(State oldState, bool openView)
    {
        base.Enter(oldState, openView);

        DetermineViewState(this);

        HideArrow();

        if (openView)
        {
            UpdateAll();
        }

        UpdateRewardBadge();
    }

    /// <summary>
    /// Always passes false to the base for closeView, whatever the caller asked. The layout is then
    /// chosen from the incoming state, so the HUD can switch to the confirm or road selection
    /// layout under those popups.
    /// </summary>
    public override void Leave(State newState, bool closeView)
    {
        base.Leave(newState, false);
        
        HideArrow();
        DetermineViewState(newState);
    }

    /// <summary>
    /// Either called directly from Init or used as the HasDeserializedEvent handler; it
    /// unsubscribes itself first so a second load notification cannot add duplicate festival
    /// handlers.
    /// </summary>
    public void InitFestivalHUD()
    {
        var fsm = FestivalSystemManager.Instance;

        fsm.HasDeserializedEvent -= InitFestivalHUD;

        var active = fsm.IsFestivalActive;
        (View as HUDView).SetFestivalButton(active, fsm.FestivalDirector.CurrentFestival, false);

        // The director is read from the manager after loading, so handlers attach to the loaded
        // instance.
        _festivalDirector = fsm.FestivalDirector;
        _festivalDirector.FestivalStartedEvent += OnFestivalStarted;
        _festivalDirector.FestivalStoppedEvent += OnFestivalStopped;
        _festivalDirector.FestivalPhaseChangedEvent += OnFestivalPhaseChanged;
    }

    /// <summary>
    /// With the effect T already running, this shows an OK popup with the time left, EndDateTime
    /// minus UtcNow. Otherwise it offers a video, and confirming plays it.
    /// </summary>
    public void OnAdEffectButtonPressed<T>() where T : AdEffect , new()
    {
        var ae = PELNEZAAdEffectManager.Instance.GetEffect<T>();
        if (ae != null)
        {
            PopupManager.Instance.RequestPopup(GenericPopupRequest.GetOkPopup(
                /* @info=Title of the dialog asking if you want to see a rewarded video. */
                /* @loc=pelneza_ads_FLR */
                /* @default=Video Reward */
                Localization.Key("video_reward"),
                /* @info=Body text of the dialog showing the remaining time of the video reward. */
                /* @loc=pelneza_ads_FLR */
                /* @default={0} remaining */
                Localization.Format(Localization.Key("time_remaining"),
                Localization.ShortTimeSpan(ae.EndDateTime - DateTime.UtcNow)),
                UISpriteAssetCollection.Instance.GetAsset(PELNEZAEnums.UISpriteType.VideoRewardIcon),
                null, true, false));
        }
		else
		{
			ILocalizedString desc;
            // The description comes from the table built in Start; a type missing from the table
            // leaves desc null.
            _adEffectLocalizations.TryGetValue(typeof(T),out desc);
            PopupManager.Instance.RequestPopup(GenericPopupRequest.GetOkCancelPopup(
                /* @info=Title of the dialog asking if you want to see a rewarded video. */
                /* @loc=pelneza_ads_FLR */
                /* @default=Video Reward */
                Localization.Key("video_reward"),
                desc,
                UISpriteAssetCollection.Instance.GetAsset(PELNEZAEnums.UISpriteType.VideoRewardIcon),
                () => VideoAds.Instance.ShowAd((complete, clicked) =>
                {
                    // The effect is created only when the video played to completion; the clicked
                    // flag is ignored.
                    if (complete)
                    {
                        PELNEZAAdEffectManager.Instance.CreateEffect<T>(AdEffectDuration);
                    }
                }),
                null, true, false));
        }
    }

    /// <summary>
    /// The tap of an ad effect's button, which names its effect's class: the same as
    /// OnAdEffectButtonPressed of that class.
    /// </summary>
    public void OnAdEffectButtonPressed(AdEffectButton button)
    {
        // GetMethod with no parameter types finds the parameterless generic overload above, which
        // is closed over the type named by the button. The string must resolve through
        // Type.GetType to a class meeting the AdEffect and new() constraints.
        GetType().GetMethod("OnAdEffectButtonPressed", Type.EmptyTypes).MakeGenericMethod(Type.GetType(button.EffectType)).Invoke(this, null);
    }

    /// <summary>
    /// Moves the value-change subscription from the old island's state to the new one, so only the
    /// current island drives HUD updates. Either island may be null; the HUD is redrawn in every
    /// case.
    /// </summary>
    public void OnIslandChange(IsometricIsland oldIsland, IsometricIsland newIsland)
    {
        if (oldIsland != null)
        {
            oldIsland.islandState.ValueChanged -= this.GameStateValueChanged;
        }

        if (newIsland != null)
        {
            newIsland.islandState.ValueChanged += this.GameStateValueChanged;

            (View as HUDView).UpdateDropChestButton(newIsland.DropChestManager);
        }

        UpdateAll();
    }

    /// <summary>
    /// Replays game-state keys with null old and new values to redraw everything. "Level",
    /// "GiftedBalance" and "EarnedBalance" all take the same balance-and-level branch, so that
    /// refresh runs three times.
    /// </summary>
    public void UpdateAll()
    {
        HUDView view = View as HUDView;

        this.GameStateValueChanged("Level", null, null);
        this.GameStateValueChanged("GiftedBalance", null, null);
        this.GameStateValueChanged("EarnedBalance", null, null);
        this.GameStateValueChanged("Happiness", null, null);
        this.GameStateValueChanged("Population", null, null);
        this.GameStateValueChanged("Employees", null, null);
        this.GameStateValueChanged("Transport", null, null);
        view.UpdateDailyQuestButtons();
        view.UpdateBuildDemolishBadge();
        RefreshEyeButtonToggleFill();
        RefreshUpgradeButtonToggleFill();
    }

    public void OpenCashPopup()
    {
        PopupManager.Instance.RequestPopup(new ShopPopupRequest(PELNEZAEnums.ShopMenuTabs.Cash, false));
    }

    public void OpenGoldPopup()
    {
        PopupManager.Instance.RequestPopup(new ShopPopupRequest(PELNEZAEnums.ShopMenuTabs.Gold, false));
    }

    public void OpenCraneShopPopup()
    {
        PopupManager.Instance.RequestPopup(new ShopPopupRequest(PELNEZAEnums.ShopMenuTabs.Cranes, false));
    }

    public void OpenRewardsPopup()
    {
        PopupManager.Instance.RequestPopup(new QuestPopupRequest(false));
    }

    public void OpenShopPopup()
    {
        PopupManager.Instance.RequestPopup(new ShopPopupRequest(PELNEZAEnums.ShopMenuTabs.Gold, true));
    }

    public void OpenStarterDealsPopup()
    {
        PopupManager.Instance.RequestPopup(new StarterDealsPopupRequest());
    }

    public void OpenDailyQuest()
    {
        PopupManager.Instance.RequestPopup(new QuestPopupRequest(true));
    }

    /// <summary>
    /// The Demolish tab opens only when no builds are in progress and the island's destroyer is
    /// active. For example, a build count of 2 opens Build even while demolishing.
    /// </summary>
    public void OpenBuildDemolishPopup()
    {
        if (PELNEZABuilderManager.Instance.CurrentBuildCount == 0
         && IsometricIsland.Current.destroyer.IsDestroying)
        {
            PopupManager.Instance.RequestPopup(new BuildDemolishPopupRequest(PELNEZAEnums.BuildDemolishTabs.Demolish, false));
        }
        else
        {
            PopupManager.Instance.RequestPopup(new BuildDemolishPopupRequest(PELNEZAEnums.BuildDemolishTabs.Build, false));
        }
    }
    
    public void OpenCraneQueuePopup()
    {
        PopupManager.Instance.RequestPopup(new CraneQueuePopupRequest());
    }

    /// <summary>
    /// The flag and the request are guarded separately, so the flag can be set even when no popup
    /// manager exists.
    /// </summary>
    public void OpenSocialPopup()
    {
        if (PELNEZAGameState.IsAvailable)
        {
            PELNEZAGameState.Instance.SetValue("socialPopupOpened", true);
        }
        if (PopupManager.IsAvailable)
        {
            PopupManager.Instance.RequestPopup(new QuanoTroMenuPopupRequest());
        }
    }

    public void OpenFacebook()
    {
        Application.OpenURL("http://social.example/StudioGames");
    }
    
    public void OpenGameFacebook()
    {
        Application.OpenURL("https://social.example/StudioCityBuildingGames/");
    }

    public void OpenTelegram()
    {
        Application.OpenURL("https://chat.example/PublisherCommunity");
    }

    public void OpenWorldMap()
    {
        WorldMapController.Instance.ToggleWorldMap(PELNEZAIslandsManager.Instance.CurrentIsland, true);
    }

    /// <summary>
    /// Offers the video whose effect runs the game clock at double speed.
    /// </summary>
    public void SpeedUpTime()
    {
        OnAdEffectButtonPressed<TimeAdEffect>();
    }
    public void OpenRoadSelectionPopup()
    {
        PopupManager.Instance.RequestPopup(new RoadSelectionPopupRequest());
    }

    public void OpenSettingsPopup()
    {
        PopupManager.Instance.RequestPopup(new SettingsPopupRequest());
    }

    /// <summary>
    /// The festival building popup is tried first, then the festival popup on its delivery tab. If
    /// neither is available, the button should not have been shown, so it is hidden to match.
    /// </summary>
    public void OnFestivalPopupRequested()
    {
        if (!FestivalBuildingPopupRequest.DoRequestIfAvailable() && !FestivalPopupRequest.DoRequestIfAvailable(FestivalPopupTab.Delivery))
        {
            Debug.LogWarning("Did you make a boo-boo? Because the Festival Building Button was clicked without an active festival.");
            (View as HUDView).SetFestivalButton(false, null, false);
        }
    }

    public void OpenLeaderboardsPopup()
    {
        PopupManager.Instance.RequestPopup(new LeaderboardsPopupRequest());
    }

    public void OpenCityAdvisorPopup()
    {
        // The flag is stored before the advisor is shown.
        PELNEZAGameState.Instance.SetValue("cityAdvisorOpened", true);
        PELNEZACityAdvisor.Instance.Show();
    }

    /// <summary>
    /// Flips the island's tile visibility, then syncs the eye toggle to the new value.
    /// </summary>
    public void ToggleBuildingsHidden()
    {
        PELNEZAAudioManager.Instance.PlayClip(PELNEZAEnums.Clip.ToggleClick);
        IsometricIsland.Current.Builder.TilesHidden = !IsometricIsland.Current.Builder.TilesHidden;
        RefreshEyeButtonToggleFill();
    }

    public void ToggleUpgradeLevelView()
    {
        PELNEZAAudioManager.Instance.PlayClip(PELNEZAEnums.Clip.ToggleClick);
        // The toggle shows the inverse of LevelIconsHidden, so it is on while icons are visible.
        UpgradableBuilding.SetLevelIconsHidden(!UpgradableBuilding.LevelIconsHidden, IsometricIsland.Current.grid);
        RefreshUpgradeButtonToggleFill();
    }

    public void StartVisiting(string playerName, int score, int population, int level, int levelProgress)
    {
        (View as HUDView).SetVisitingInfo(playerName, score, population, level, levelProgress);
    }

    public void StopVisiting()
    {
        PELNEZAVisitingIslandsManager.Instance.StopVisiting();
    }

    public void ShowArrowAboveButtonIndex(int index, int duration = 0)
    {
        (View as HUDView).ShowArrowAboveButtonIndex(index, duration);
    }

    public void HideArrow()
    {
        (View as HUDView).HideArrow();
    }

    public void OpenSalePopup()
    {
        PopupManager.Instance.RequestPopup(new ShopPopupRequest(PELNEZAEnums.ShopMenuTabs.Cash, false));
    }
    
#region Tutorial
    
    /// <summary>
    /// Asks for confirmation before ending the tutorial; the work happens only in the OK callback.
    /// </summary>
    public void QuitTutorial()
    {
        PopupManager.Instance.RequestPopup(GenericPopupRequest.GetOkCancelPopup(
            /* @info=Title of the dialog checking if you want to skip the tutorial. */
            /* @loc=pelneza_tutorial_FLR */
            /* @default=Skip Tutorial? */
            Localization.Key("quit_tutorial"),
            /* @info=Body text of the dialog checking if you want to skip the tutorial. */
            /* @loc=pelneza_tutorial_FLR */
            /* @default=This will complete the Tutorial, complete all Tutorial quests and give you all needed Cranes. */
            Localization.Key("tutorial_quit_confirm"),
            null,
            new Action(() =>
        {
            // The popup may close after this component is destroyed. Unity's overloaded null
            // comparison makes this check false for a destroyed object.
            if (this != null
                && _tutorial != null)
            {
                _tutorial.QuitTutorial();

                // The arrow belongs to this state's view, so it is hidden only while this state is
                // active.
                if (this._isInState)
                {
                    this.HideArrow();
                }
            }
        }),
            null, true, true));
    }
        
#endregion
#region Like
    
    /// <summary>
    /// Needs both the social services and the world map. It votes once per visited player's install
    /// id and records the vote and a like count locally.
    /// </summary>
    public void Like() {
        PELNEZAQuanoTroServices services = PELNEZAQuanoTroServices.InstanceIfAvailable;
        if (services != null && WorldMapController.IsAvailable) {
            string installUuid = WorldMapController.Instance.VisitingPlayer.InstallUuid;
            // A repeat vote is logged and dropped without contacting the service.
            if (LikeRegistrar.HaveVotedFor(installUuid)) {
                Debug.LogError("Interface should have stopped double vote for player");
                return;
            }
            services.VoteForPlayer(installUuid);
            LikeRegistrar.SaveVoteFor(installUuid);
            int currentNumberOfLikes = LikeRegistrar.GetNumberOfLikes(installUuid);
            // Takes the larger of the locally stored count and the server vote count (negatives
            // clamped to 0), then stores it plus one. Example: local 3 and server 5 give 6; local
            // 3 and server -1 give 4.
            currentNumberOfLikes = Mathf.Max(currentNumberOfLikes, Mathf.Max(WorldMapController.Instance.VisitingPlayer.Votes, 0));
            LikeRegistrar.SaveNumberOfLikes(installUuid, currentNumberOfLikes + 1);
            return;
        }
        Debug.LogError("No QuanoTro service!");
    }

#endregion

#region Values

    /// <summary>
    /// Redraws only the HUD parts tied to key. Old and new values matter only for "UnlockedIsland"
    /// keys. Balance and level come from global state; the other stats need an island state in the
    /// scene.
    /// </summary>
    protected void GameStateValueChanged(string key, object oldValue, object newValue)
    {
        var state = PELNEZAGameState.Instance;
        var islandState = FindObjectOfType<PELNEZAIslandState>();
        var view = (View as HUDView);

        if (key.StartsWith("UnlockedIsland"))
        {
            // true.Equals fails for null and non-bool values, so the mark shows only when a key
            // goes from anything else to true, not when it is rewritten as true.
            if (!true.Equals(oldValue) && true.Equals(newValue))
            {
                view.ShowWorldMapExclamationMark();
            }

            return;
        }

        // The player's balance and level. The XP bar fills from the level's XP to the next
        // level's; at the top level it is full.
        if (key.Equals("Level") || key.Equals("GiftedBalance") || key.Equals("EarnedBalance"))
        {
            var balance = state.Balance;
            view.UpdateBalance(balance.GetValue("Cash"), balance.GetValue("Gold"));
            view.UpdateLevel(state.Level, state.LevelProgress, balance.GetValue("XP"));
            return;
        }

        // Without an island state, the population, happiness and worker bars are left unchanged.
        if (islandState == null)
        {
            return;
        }

        var islandPopulation = islandState.Population;
        var islandHousing = islandState.Housing;
        var islandEmployees = islandState.Employees;
        var islandJobs = islandState.Jobs;
        var islandHappiness = islandState.AvailableHappiness;

        // The short-circuit means WorldMapController.Instance is read only when
        // alwaysShowGlobalState is false.
        if (alwaysShowGlobalState || WorldMapController.Instance.IsWorldMapVisible)
        {
            islandPopulation = state.GlobalPopulation;
            islandHousing = state.GlobalHousing;
            islandEmployees = state.GlobalEmployees;
            islandJobs = state.GlobalJobs;
            islandHappiness = state.GlobalHappiness;
        }

        // All three bars share one scale, the largest of housing, jobs, happiness and population.
        // Example: housing 100, jobs 80, happiness 60, population 90 give max 100, so the bars
        // read 0.6 happiness and 0.9 population.
        int max = Mathf.Max(Mathf.Max(Mathf.Max(islandHousing, islandJobs), islandHappiness), islandPopulation);

        if (key.Equals("Happiness") || key.Equals("Housing") || key.Equals("GlobalHappiness") || key.Equals("GlobalHousing"))
        {
            // Happiness is clamped to 1, while population and workers are not. Population cannot
            // exceed max because max includes it. When every value is 0, the bars read 0 instead
            // of dividing by zero.
            float happiness = Mathf.Min(1f, max == 0 ? 0f : islandHappiness / (float)max);
            view.UpdateHappiness(happiness, islandHappiness, islandHousing);
        }

        if (key.Equals("Population") || key.Equals("Housing") || key.Equals("GlobalPopulation") || key.Equals("GlobalHousing"))
        {
            float population = max == 0 ? 0f : islandPopulation / (float)max;
            view.UpdatePopulation(population, islandPopulation, islandHousing);
        }

        if (key.Equals("Employees") || key.Equals("Jobs") || key.Equals("GlobalEmployees") || key.Equals("GlobalJobs"))
        {
            float worker = max == 0 ? 0f : islandEmployees / (float)max;
            view.UpdateEmployees(worker, islandEmployees, islandJobs);
        }
    }

    /// <summary>
    /// newSale is never checked for null; Init passes the manager's current sale. When a sale is
    /// on, each currency's bar and timer follow that currency's flag.
    /// </summary>
    protected void OnSaleChanged(PELNEZASaleManager.Sale oldSale, PELNEZASaleManager.Sale newSale)
    {
        if (!newSale.HasSale)
        {
            (View as HUDView).SetCashBarSale(false);
            (View as HUDView).SetGoldBarSale(false);

            (View as HUDView).SetCashSaleTimer(false);
            (View as HUDView).SetGoldSaleTimer(false);
        }
        else
        {
            (View as HUDView).SetCashBarSale(newSale.Cash);
            (View as HUDView).SetGoldBarSale(newSale.Gold);

            // End times are set only for currencies on sale, and before the timers are switched
            // on.
            if (newSale.Cash)
            {
                (View as HUDView).SetCashSaleEndDateTime(newSale.Expiration);
            }

            if (newSale.Gold)
            {
                (View as HUDView).SetGoldSaleEndDateTime(newSale.Expiration);
            }

            (View as HUDView).SetCashSaleTimer(newSale.Cash);
            (View as HUDView).SetGoldSaleTimer(newSale.Gold);
        }
    }

    /// <summary>
    /// Priority: visiting mode, then a visible world map, then the type of the given state, and
    /// finally the island layout.
    /// </summary>
    protected void DetermineViewState(State state)
    {
        WorldMapController wmc = WorldMapController.InstanceIfAvailable;

        if (wmc != null)
        {
            if (wmc.InVisitingMode)
            {
                (View as HUDView).SetViewState(HUDViewState.Visiting);
                return;
            }
            if (wmc.IsWorldMapVisible)
            {
                (View as HUDView).SetViewState(HUDViewState.WorldMap);
                return;
            }
        }

        // Enter passes this state and Leave passes the incoming one, so these popup states pick
        // their layouts here.
        if (state is BuildConfirmPopupState)
        {
            (View as HUDView).SetViewState(HUDViewState.Confirm);
        }
        else if (state is RoadSelectionPopupState)
        {
            (View as HUDView).SetViewState(HUDViewState.RoadSelection);
        }
        else
        {
            (View as HUDView).SetViewState(HUDViewState.Island);
        }
    }

    /// <summary>
    /// Every ad effect button follows current video readiness, including buttons whose effect may
    /// be running.
    /// </summary>
    private void OnAdAvailabilityChanged()
    {
        var buttons = (View as HUDView).AdEffectButtons;
        for (int i = 0, count = buttons.Length; i < count; ++i)
        {
            buttons[i].SetState(VideoAds.Instance.IsReady);
        }
    }

    private void OnFestivalStarted(Festival festival)
    {
        (View as HUDView).SetFestivalButton(true, festival, true);
    }

    private void OnFestivalStopped(Festival festival)
    {
        (View as HUDView).SetFestivalButton(false, null, false);
    }

    private void OnFestivalPhaseChanged(Festival festival, FestivalPhase oldPhase, FestivalPhase newPhase)
    {
        (View as HUDView).SetFestivalButton(festival.IsActive, festival, false);
    }

    #region AdEffects
    /// <summary>
    /// Effects without a matching button on the view are ignored.
    /// </summary>
    private void OnAdEffectStart(AdEffect adEffect)
    {
        var adBtn = (View as HUDView).TryGetAdEffectButton(adEffect.GetType());
        if (adBtn != null)
        {
            adBtn.StartFillRoutine(adEffect.StartDateTime, adEffect.EndDateTime, this);
        }
    }

    private void OnAdEffectEnd(AdEffect adEffect)
    {
        var adBtn = (View as HUDView).TryGetAdEffectButton(adEffect.GetType());
        if (adBtn != null)
        {
            // The fill routine was started with this state as its owner, so the same owner is
            // passed to stop it.
            adBtn.StopFillRoutine(this);

            // After the effect ends, the button goes back to following current video readiness.
            adBtn.SetState(VideoAds.Instance.IsReady);
        }
    }
    #endregion

    /// <summary>
    /// The end time is set only when deals are active, before the timer is shown.
    /// </summary>
    private void OnStarterDealsAvailableChanged(bool active)
    {
        if (active)
        {
            (View as HUDView).SetStarterDealsEndDateTime(StarterDealsManager.Instance.EndDateTime);
        }
        (View as HUDView).SetStarterDealsTimer(active);
    }

    /// <summary>
    /// Both counts are ignored; the view reads the badge values itself.
    /// </summary>
    private void OnBuildCountChanged(int used, int total)
    {
        (View as HUDView).UpdateBuildDemolishBadge();
    }

    /// <summary>
    /// With no current island, the eye toggle shows as off.
    /// </summary>
    private void RefreshEyeButtonToggleFill()
    {
        (View as HUDView).SetEyeButtonToggle(IsometricIsland.Current != null ? IsometricIsland.Current.Builder.TilesHidden : false);
    }

    private void RefreshUpgradeButtonToggleFill()
    {
        (View as HUDView).SetUpgradeButtonToggle(!UpgradableBuilding.LevelIconsHidden);
    }

    /// <summary>
    /// Opening or closing the map, or entering visiting mode, changes the layout and which stats
    /// apply (global or island), so the layout is recomputed and everything redrawn.
    /// </summary>
    private void OnWorldMapVisibility(bool visible, bool isVisitingMode)
    {
        DetermineViewState(this);

        HideArrow();

        this.UpdateAll();
    }

#endregion

    protected void OnDependencyAchievedChanged(Dependency dependency, bool achieved)
    {
        UpdateRewardBadge();
    }

    protected void OnDependencyActiveChanged(Dependency dependency, bool active)
    {
        UpdateRewardBadge();
    }

    protected void OnDependencyRewardClaimed(Dependency dependency, bool claimed)
    {
        UpdateRewardBadge();
    }

    /// <summary>
    /// Counts rewards ready to claim: achieved, unclaimed grandchildren of each active, non-daily
    /// child of the "quests" dependency. Example: one active child with three grandchildren, two
    /// achieved of which one claimed, gives a count of 1.
    /// </summary>
    protected void UpdateRewardBadge()
    {
        var count = 0;
        var questsDependency = DependencyTree.Instance["quests"];
        for (int i = 0, childCount = questsDependency.Children.Count; i < childCount; i++)
        {
            var child = questsDependency.Children[i];
            // The daily quests have their own badge.
            if (child.IsActive && !PELNEZADailyQuestManager.Instance.IsActiveDailyQuest(child))
            {
                // Only inactive children and active daily quests are skipped; each grandchild is
                // counted at most once.
                for (int j = 0, grandChildCount = child.Children.Count; j < grandChildCount; j++)
                {
                    var grandChild = child.Children[j];
                    // Achieved alone is not enough: a claimed reward no longer counts toward the
                    // badge.
                    if (grandChild.IsAchieved && !grandChild.RewardClaimed)
                    {
                        count++;
                    }
                }
            }
        }
        
        (View as HUDView).SetRewardBadge(count);
        (View as HUDView).UpdateDailyQuestButtons();
    }
}
