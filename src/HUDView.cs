/*
 * Holds the main screen's widgets and offers one setter per piece of HUD state, driven by calls
 * from outside. Its own logic is small: the view state with its change event and the visiting bar
 * that follows it, the build and demolish badge summed from the island's destroyer and the builder
 * manager, the daily quest badge read from DependencyTree, and a tutorial arrow that can hide
 * itself after a delay through a coroutine kept in _arrowRoutine.
 */
using System;
using System.Linq;
using Engine.DependencyTree;
using IXBERO.Core;
using LanvoRix;
using PELNEZAFestivalSystem;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen's view: the player's balance, level and XP, the island's bars, the badges and
/// timers of the buttons, the festival button, the visiting bar, the tutorial arrow, and the view
/// state that the HUD elements follow.
/// </summary>
public class HUDView : StateView
{
    /// <summary>
    /// Raised by SetViewState only when the state really changes, with the old and the new value.
    /// </summary>
    public delegate void ViewStateChangedEventHandler(HUDViewState oldState, HUDViewState newState);
    public event ViewStateChangedEventHandler ViewStateChangedEvent;

    #pragma warning disable 0649
    [SerializeField] private GameObject _buildDemolishBadge;
    [SerializeField] private LocalizedText _buildDemolishBadgeCount;
    [SerializeField] private GameObject _rewardBadge;
    [SerializeField] private LocalizedText _rewardBadgeCount;
    [SerializeField] private GameObject _dailyQuestBadge;
    [SerializeField] private GameObject _dropChestButton;
    [SerializeField] private GameObject _festivalButton;
    [SerializeField] private GameObject _worldMapExclamationMark;
    [SerializeField] private GameObject _arrow;
    /// <summary>
    /// Positions the arrow can point at, indexed by ShowArrowAboveButtonIndex; the array is empty
    /// by default, so an index into it just leaves the arrow hidden.
    /// </summary>
    [SerializeField] private Transform[] _arrowTargets = new Transform[0];
    [SerializeField] private LocalizedText _cashLabel;
    [SerializeField] private LocalizedText _goldLabel;
    [SerializeField] private LocalizedText _levelLabel;
    [SerializeField] private Slider _xpBar;
    [SerializeField] private LocalizedText _xpLabel;
    [SerializeField] private Slider _happinessBar;
    [SerializeField] private LocalizedText _happinessLabel;
    [SerializeField] private Slider _populationBar;
    [SerializeField] private LocalizedText _populationLabel;
    [SerializeField] private Slider _employeesBar;
    [SerializeField] private LocalizedText _employeesLabel;
    [SerializeField] private GameObject _cashBarSale;
    [SerializeField] private GameObject _goldBarSale;
    [SerializeField] private HUDTimer _cashSaleTimer;
    [SerializeField] private HUDTimer _goldSaleTimer;
    [SerializeField] private HUDTimer _starterDealsTimer;
    [SerializeField] private AdEffectButton[] _adEffectButtons = new AdEffectButton[0];
    [SerializeField] private VisitingIslandHUDBar _visitingBar;
    [SerializeField] private Toggle _eyeButton;
    [SerializeField] private Toggle _upgradeButton;
    #pragma warning restore 0649

    /// <summary>
    /// The HUD starts in the Island state.
    /// </summary>
    private HUDViewState _viewState = HUDViewState.Island;
    /// <summary>
    /// The pending auto-hide, if any; HideArrow stops and clears it, so only one timer runs at a
    /// time.
    /// </summary>
    private Coroutine _arrowRoutine;

    public HUDViewState ViewState { get { return _viewState; } }

    public AdEffectButton[] AdEffectButtons { get { return _adEffectButtons; } }

    public AdEffectButton TryGetAdEffectButton(Type effectType)
    {
        // Matches on the effect type's simple name, without its namespace, and returns null when
        // no button has that name.
        return _adEffectButtons.FirstOrDefault(b => b.EffectType == effectType.Name);
    }

    public void SetViewState(HUDViewState state)
    {
        var old = _viewState;
        _viewState = state;
        // The visiting bar is shown or hidden on every call, even when the state is unchanged;
        // only the event depends on a change.
        if (state == HUDViewState.Visiting)
            _visitingBar.Show();
        else
            _visitingBar.Hide();
        if (old != state && ViewStateChangedEvent != null)
            ViewStateChangedEvent(old, state);
    }

    /// <summary>
    /// The badge on the build and demolish button counts the buildings in the cranes' and the
    /// bulldozer's work.
    /// </summary>
    public void UpdateBuildDemolishBadge()
    {
        var island = IsometricIsland.Current;
        // The island part counts 0 when no island is current, and the builder part counts 0 when
        // the builder manager is unavailable; for example, 2 queued demolitions and 1 build give a
        // badge of 3.
        int count = (island != null ? island.destroyer.DemolishList.Count : 0)
            + (PELNEZABuilderManager.IsAvailable ? PELNEZABuilderManager.Instance.CurrentBuildCount : 0);
        // The count label is updated even while the badge is hidden, so it is current when the
        // badge reappears.
        _buildDemolishBadge.SetActive(count > 0);
        _buildDemolishBadgeCount.LocalizedString = Localization.Integer(count);
    }

    public void SetRewardBadge(int count)
    {
        // A count of zero or less hides the badge.
        _rewardBadge.SetActive(count > 0);
        _rewardBadgeCount.LocalizedString = Localization.Integer(count);
    }

    /// <summary>
    /// The daily quests' button is marked while one of them has a reward to claim.
    /// </summary>
    public void UpdateDailyQuestButtons()
    {
        // False while DependencyTree is unavailable; otherwise any daily quest with a level that
        // is achieved but not claimed turns the badge on.
        _dailyQuestBadge.SetActive(DependencyTree.IsAvailable && DependencyTree.Instance.DailyQuests
            .Any(q => q.Children.Any(level => level.IsAchieved && !level.RewardClaimed)));
    }

    public void UpdateDropChestButton(DropChestManager dropChestManager)
    {
        // The button is shown only while a drop chest manager is given.
        _dropChestButton.SetActive(dropChestManager != null);
    }

    public void SetFestivalButton(bool active, Festival festival, bool animate)
    {
        // Stays hidden without a festival, even when asked to be active.
        _festivalButton.SetActive(active && festival != null);
    }

    public void SetVisitingInfo(string playerName, int score, int population, int level, int levelProgress)
    {
        _visitingBar.SetData(playerName, score, population, level, levelProgress);
    }

    public void ShowWorldMapExclamationMark()
    {
        // Nothing in this view hides the mark again.
        _worldMapExclamationMark.SetActive(true);
    }

    /// <summary>
    /// Points at the button, for the seconds or until hidden when duration is 0.
    /// </summary>
    public void ShowArrowAboveButtonIndex(int index, int duration)
    {
        // Hiding first cancels any earlier timer, so an old delay never cuts a new arrow short.
        HideArrow();
        // An out-of-range index leaves the arrow hidden.
        if (index < 0 || index >= _arrowTargets.Length)
            return;
        _arrow.transform.position = _arrowTargets[index].position;
        _arrow.SetActive(true);
        // A duration of zero or less keeps the arrow up until HideArrow is called.
        if (duration > 0)
            _arrowRoutine = StartCoroutine(HideArrowAfter(duration));
    }

    public void HideArrow()
    {
        if (_arrowRoutine != null)
            StopCoroutine(_arrowRoutine);
        // Works whether or not a timer is pending.
        _arrowRoutine = null;
        _arrow.SetActive(false);
    }

    public void UpdateBalance(decimal cash, decimal gold)
    {
        _cashLabel.LocalizedString = Localization.Integer(cash);
        _goldLabel.LocalizedString = Localization.Integer(gold);
    }

    /// <summary>
    /// The level, and the XP with its way from the level to the next.
    /// </summary>
    public void UpdateLevel(int level, float fraction, decimal xp)
    {
        _levelLabel.LocalizedString = Localization.Integer(level);
        SetBar(_xpBar, _xpLabel, fraction, xp);
    }

    public void UpdateHappiness(float fraction, int happiness, int housing)
    {
        SetBar(_happinessBar, _happinessLabel, fraction, happiness);
    }

    public void UpdatePopulation(float fraction, int population, int housing)
    {
        SetBar(_populationBar, _populationLabel, fraction, population);
    }

    public void UpdateEmployees(float fraction, int employees, int jobs)
    {
        SetBar(_employeesBar, _employeesLabel, fraction, employees);
    }

    public void SetCashBarSale(bool sale) { _cashBarSale.SetActive(sale); }
    public void SetGoldBarSale(bool sale) { _goldBarSale.SetActive(sale); }
    /// <summary>
    /// Each timer takes its visibility and its end time in separate calls.
    /// </summary>
    public void SetCashSaleTimer(bool visible) { _cashSaleTimer.UpdateState(visible); }
    public void SetGoldSaleTimer(bool visible) { _goldSaleTimer.UpdateState(visible); }
    public void SetCashSaleEndDateTime(DateTime end) { _cashSaleTimer.SetEndDateTime(end); }
    public void SetGoldSaleEndDateTime(DateTime end) { _goldSaleTimer.SetEndDateTime(end); }
    public void SetStarterDealsTimer(bool visible) { _starterDealsTimer.UpdateState(visible); }
    public void SetStarterDealsEndDateTime(DateTime end) { _starterDealsTimer.SetEndDateTime(end); }
    public void SetEyeButtonToggle(bool on) { _eyeButton.isOn = on; }
    public void SetUpgradeButtonToggle(bool on) { _upgradeButton.isOn = on; }

    private static void SetBar(Slider bar, LocalizedText label, float fraction, decimal value)
    {
        // The slider gets the fraction as it is, and the label shows the value through
        // Localization.Integer.
        bar.value = fraction;
        label.LocalizedString = Localization.Integer(value);
    }

    private System.Collections.IEnumerator HideArrowAfter(int seconds)
    {
        // Waits in scaled seconds, then clears _arrowRoutine through HideArrow.
        yield return new WaitForSeconds(seconds);
        HideArrow();
    }
}
