/*
 * Runs the building info popup: OpenPopup takes a BuildingPopupRequest, stores the building and a
 * content mode (Info, Activate, Upgrade, Preview), sets up the view's subtitle, button costs,
 * surface type and size for that mode, then starts a coroutine that refreshes the info lines. Each
 * refresh asks the building which properties to show and, for each one, builds a value text and a
 * second-column text chosen by BonusField: nothing, the gain at the next level, or a boost. Value
 * getters show base figures before activation or in Activate and Preview, upgrade-time figures in
 * Upgrade, and live figures otherwise. The button handlers send Preview to the purchase confirm
 * popup and other modes to the building's upgrade. Leave stops the refresh coroutine.
 */
using System;
using System.Collections;
using PELNEZA;
using PELNEZA.Translation;
using PELNEZAEnums;
using PELNEZAFestivalSystem;
using UnityEngine;

public class BuildingPopupState : PopupBaseState
{
    private PELNEZABuilding       _pelnezaBuilding;
    private LanvoRix.Building _building;
    /// <summary>
    /// Holds the enumerator handed to StartCoroutine in SetBuildingAndContent; Leave stops it and
    /// resets it to null.
    /// </summary>
    private IEnumerator       _updateInfoRoutine;

    /// <summary>
    /// The setter keeps _pelnezaBuilding in step with _building. _pelnezaBuilding is null whenever the
    /// building is not a PELNEZABuilding, so every assignment must go through this setter.
    /// </summary>
    public LanvoRix.Building Building
    {
        get => _building;
        private set
        {
            _building = value;
            _pelnezaBuilding = value as PELNEZABuilding;
        }
    }

    //Content
    public BuildingPopupContent Content { get; private set; }

    private ILocalizedString ConstructionXpValue
    {
        // Shows the XP entry of the building's constructionXP currencies, or empty text for a
        // building that is not a PELNEZABuilding.
        get => _pelnezaBuilding == null ? Localization.EmptyLocalizedString : Localization.Integer(_pelnezaBuilding.constructionXP.GetValue("XP"));
    }

    private ILocalizedString ConstructionXpBoost
    {
        get
        {
            // Reached only when FillProperties asks for a boost or next-level delta of
            // ConstructionXp; it logs and leaves the second column blank.
            Debug.LogWarning("Construction XP is only shown in the shop menu");
            return Localization.EmptyLocalizedString;
        }
    }

    private ILocalizedString ConstructionXpLevelUp
    {
        get
        {
            Debug.LogWarning("Construction XP is only shown in the shop menu");
            return Localization.EmptyLocalizedString;
        }
    }

    private ILocalizedString EmployeesValue
    {
        get
        {
            // The hard cast means this getter may only run for a CommercialFestivalBuilding; any
            // other type throws InvalidCastException.
            var commercial = (CommercialFestivalBuilding) Building;
            // Before activation, and in Activate or Preview mode, the base capacity is shown;
            // Upgrade shows MaxEmployees; Info mode falls through to the live count with its fill
            // share.
            if(   Content == BuildingPopupContent.Activate
               || !_pelnezaBuilding.Activated
               || Content == BuildingPopupContent.Preview)
                return Localization.Integer(commercial.MaxEmployeesBaseValue);
            if(Content == BuildingPopupContent.Upgrade)
                return Localization.Integer(commercial.MaxEmployees);
            var employees    = commercial.Employees;
            var maxEmployees = commercial.MaxEmployees;
            float fraction;
            // Guards the division: with 0 max employees the share is 0 rather than NaN or
            // infinity; 3 employees of 4 give 0.75.
            if(maxEmployees <= 0)
                fraction = 0;
            else
                fraction = employees/((float) maxEmployees);
            return Localization.Format("{0} ({1})", Localization.Integer(employees),
                Localization.Percentage(fraction, 0));
        }
    }

    private ILocalizedString EmployeesLevelUp
    {
        get
        {
            var  commercial = (CommercialFestivalBuilding) Building;
            // Asks for the job count gained at the next level; a positive result is shown through
            // the "plus" format, zero or less gives empty text.
            long upgrade    = commercial.CalcUpgradeJobs(commercial.CurrentLevel + 1);
            return upgrade > 0 ? Localization.Format(Localization.Key("plus"), Localization.Integer(upgrade)) : Localization.EmptyLocalizedString;
        }
    }

    private ILocalizedString EmployeesBoost
    {
        get => Localization.EmptyLocalizedString;
    }

    private ILocalizedString HappinessValue
    {
        get
        {
            // Same mode rule as the other value getters, here showing baseHappinessValue before
            // activation or in Activate and Preview.
            if(Content == BuildingPopupContent.Activate || !_pelnezaBuilding.Activated || Content == BuildingPopupContent.Preview)
                return Localization.Integer(_pelnezaBuilding.baseHappinessValue);

            // Upgrade mode shows the current Happiness, and the next-level gain appears in the
            // second column.
            if(Content == BuildingPopupContent.Upgrade)
                return Localization.Integer(_pelnezaBuilding.Happiness);

            int happiness;
            if(_pelnezaBuilding != null)
                happiness = _pelnezaBuilding.Happiness;
            else
                return Localization.EmptyLocalizedString;
            return Localization.Integer(happiness);
        }
    }

    private ILocalizedString HappinessLevelUp
    {
        get
        {
            // Only community buildings report a happiness gain per level; every other type gets an
            // empty second column.
            if(Building is PELNEZACommunityBuilding)
            {
                int dif = ((PELNEZACommunityBuilding) Building).UpgradeHappiness(_pelnezaBuilding.CurrentLevel + 1);
                return dif > 0 ? Localization.Format(Localization.Key("plus"), Localization.Integer(dif)) : Localization.EmptyLocalizedString;
            }
            return Localization.EmptyLocalizedString;
        }
    }

    private ILocalizedString HappinessBoost
    {
        get => Localization.EmptyLocalizedString;
    }

    private ILocalizedString PeopleValue
    {
        get
        {
            // The hard cast limits this getter to PELNEZAResidentialBuilding; other types throw
            // InvalidCastException.
            var residential = (PELNEZAResidentialBuilding) Building;
            if(   Content == BuildingPopupContent.Activate
               || !_pelnezaBuilding.Activated
               || Content == BuildingPopupContent.Preview)
                return Localization.Integer(residential.maxPeopleBaseValue);
            if(Content == BuildingPopupContent.Upgrade)
                return Localization.Integer(residential.MaxPeople);
            var people    = residential.People;
            var maxPeople = residential.MaxPeople;
            float fraction;
            // Without this guard a 0 capacity with 0 people would give NaN; 2 people of 8 give
            // 0.25.
            if(maxPeople <= 0)
                fraction = 0;
            else
                fraction = people/((float) maxPeople);
            return Localization.Format("{0} ({1})", Localization.Integer(people), Localization.Percentage(fraction, 0));
        }
    }

    private ILocalizedString PeopleLevelUp
    {
        get
        {
            var residential = (PELNEZAResidentialBuilding) Building;
            // The gain is asked for the level after CurrentLevel and shown only when positive.
            int upgrade = residential.UpgradePeople(_pelnezaBuilding.CurrentLevel + 1);
            return upgrade > 0 ? Localization.Format(Localization.Key("plus"), Localization.Integer(upgrade)) : Localization.EmptyLocalizedString;
        }
    }

    private ILocalizedString PeopleBoost
    {
        get => Localization.EmptyLocalizedString;
    }

    private ILocalizedString ProfitValue
    {
        get
        {
            var commercial = (CommercialFestivalBuilding) Building;
            LanvoRix.Currencies profit;
            // Base profit is used before activation or in Activate and Preview; otherwise the
            // profit behaviour supplies CurrentProfit in Upgrade mode and Profit in Info mode.
            if(   Content == BuildingPopupContent.Activate
               || !_pelnezaBuilding.Activated
               || Content == BuildingPopupContent.Preview)
                profit = commercial.baseProfitCurrencies;
            else
            {
                var profitBehaviour = commercial.GetProfitBehaviour<CommercialProfitBehaviour>();
                if(Content == BuildingPopupContent.Upgrade)
                    profit = profitBehaviour.CurrentProfit;
                else
                    profit = profitBehaviour.Profit;
            }
            // Only the Cash entry of the chosen currencies is shown.
            return Localization.Integer(profit.GetValue("Cash"));
        }
    }

    private ILocalizedString ProfitLevelUp
    {
        get
        {
            var commercial     = (CommercialFestivalBuilding) Building;
            var profitBehaviour = commercial.GetProfitBehaviour<CommercialProfitBehaviour>();
            // CalcUpgradeProfit is given the current level, the next one, the maximum level and
            // the activatable flag; its result is read as the increase.
            var upgrade        = profitBehaviour.CalcUpgradeProfit(
                commercial.CurrentLevel,
                commercial.CurrentLevel + 1, commercial.maximumLevel, commercial.activatable);
            // The explicit cast to long drops any fraction, so 12.7 shows as +12.
            long dif = (long) upgrade.GetValue("Cash");
            return dif > 0 ? Localization.Format(Localization.Key("plus"), Localization.Integer(dif)) : Localization.EmptyLocalizedString;
        }
    }

    private ILocalizedString ProfitBoost
    {
        get => Localization.EmptyLocalizedString;
    }

    private ILocalizedString ProfitXpValue
    {
        get
        {
            var commercial = (CommercialFestivalBuilding) Building;
            LanvoRix.Currencies profit;
            // Uses the same mode rule and sources as ProfitValue but shows the XP entry, so a
            // change to one should be matched in the other.
            if(   Content == BuildingPopupContent.Activate
               || !_pelnezaBuilding.Activated
               || Content == BuildingPopupContent.Preview)
                profit = commercial.baseProfitCurrencies;
            else
            {
                var profitBehaviour = commercial.GetProfitBehaviour<CommercialProfitBehaviour>();
                if(Content == BuildingPopupContent.Upgrade)
                    profit = profitBehaviour.CurrentProfit;
                else
                    profit = profitBehaviour.Profit;
            }
            return Localization.Integer(profit.GetValue("XP"));
        }
    }

    private ILocalizedString ProfitXpLevelUp
    {
        get
        {
            var commercial     = (CommercialFestivalBuilding) Building;
            var profitBehaviour = commercial.GetProfitBehaviour<CommercialProfitBehaviour>();
            var upgrade        = profitBehaviour.CalcUpgradeProfit(
                commercial.CurrentLevel,
                commercial.CurrentLevel + 1, commercial.maximumLevel, commercial.activatable);
            // Same calculation as ProfitLevelUp, reading the XP entry instead of Cash.
            long dif = (long) upgrade.GetValue("XP");
            return dif > 0 ? Localization.Format(Localization.Key("plus"), Localization.Integer(dif)) : Localization.EmptyLocalizedString;
        }
    }

    private ILocalizedString ProfitXpBoost
    {
        get => Localization.EmptyLocalizedString;
    }

    private ILocalizedString TimeUntilProfitValue
    {
        get
        {
            var commercial = (CommercialFestivalBuilding) Building;
            // Upgrade mode is grouped here with the base cases, so it shows the full profit period
            // rather than a countdown; a ProfitTime of 90 shows as a 1 minute 30 second span.
            if(   Content == BuildingPopupContent.Activate
               || !_pelnezaBuilding.Activated
               || Content == BuildingPopupContent.Upgrade
               || Content == BuildingPopupContent.Preview)
                return Localization.TimeSpan(TimeSpan.FromSeconds(commercial.ProfitTime));

            // Only Info mode for an activated building shows the live remaining time text.
            return commercial.ProfitTimeLeftString;
        }
    }

    private ILocalizedString TimeUntilProfitLevelUp
    {
        get => Localization.EmptyLocalizedString;
    }

    private ILocalizedString TimeUntilProfitBoost
    {
        get => Localization.EmptyLocalizedString;
    }

    /// <summary>
    /// Picks the second column for each info line; set per mode in SetBuildingAndContent and read
    /// on every FillProperties pass.
    /// </summary>
    private BonusFieldContent BonusField { get; set; }

    /// <summary>
    /// Looks up the first FestivalCommercialConversion activity whose BuildingName equals this
    /// building's CachedName and shows its wallet amount; the lookup is redone on every refresh.
    /// </summary>
    private ILocalizedString FestivalProfitValue => Localization.Integer(
        IXBERO.Core.SingletonMonobehaviour<FestivalSystemManager>.Instance
            .GetFirstActivity<FestivalCommercialConversion>(x =>
            {
                return x.Props.BuildingName == _building.CachedName;
            }).Props.WalletCurrency.Amount);

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);

        // The request must be a BuildingPopupRequest, or the cast throws InvalidCastException.
        var buildingRequest = (BuildingPopupRequest) request;
        SetBuildingAndContent(buildingRequest.Building, buildingRequest.Content);
    }

    public override void Leave(State newState)
    {
        base.Leave(newState);

        // The coroutine also ends itself once _isInState is false; stopping it here ends it at
        // once.
        if(_updateInfoRoutine != null)
        {
            StopCoroutine(_updateInfoRoutine);
            _updateInfoRoutine = null;
        }
    }

    // --------------------------------------------------
    // Button Events
    public void BuyOrUpgrade(bool instant)
    {
        // Preview content goes through purchase. Any other content needs a PELNEZABuilding to upgrade;
        // otherwise only a warning is logged.
        if(Content == BuildingPopupContent.Preview)
            BuyBuilding(instant);
        else if(_pelnezaBuilding != null)
            UpgradeBuilding(instant);
        else
            Debug.LogWarning($"{_building.gameObject.name} is not a UpgradableBuilding");
    }

    public void BoostProduction()
    {
        var profitBehaviour = FestivalProfitBehaviour;
        if(profitBehaviour != null)
            profitBehaviour.ShowVideoToBoostProduction();
        else
            Debug.LogWarningFormat("{0} is not a converted commercial festival building.", _building.gameObject.name);
    }

    public PELNEZAFestivalSystem.FestivalProfitBehaviour FestivalProfitBehaviour
    {
        get
        {
            // The as-cast yields null for other building types, and GetProfitBehaviour may also
            // yield null; either way the caller only logs a warning.
            var commercial = _building as PELNEZAFestivalSystem.CommercialFestivalBuilding;
            return commercial == null ? null : commercial.GetProfitBehaviour<PELNEZAFestivalSystem.FestivalProfitBehaviour>();
        }
    }

    // --------------------------------------------------
    // Actions
    private void BuyBuilding(bool instant)
    {
        // Close popups and buy in island state
        IXBERO.Core.SingletonMonobehaviour<PopupManager>.Instance.CloseRecursive();
        // The confirm popup is requested after CloseRecursive, so it opens with the other popups
        // already closed.
        IXBERO.Core.SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(
            new BuildConfirmPopupRequest(_building.gameObject, false, instant));
    }

    private void UpgradeBuilding(bool instant)
    {
        // The upgrade runs in the ClosePopup callback, after the popup has closed; instant picks
        // UpgradeImmediately over StartUpgrade.
        if(_pelnezaBuilding.CanUpgrade)
        {
            ClosePopup(
                () =>
                {
                    if(instant)
                        _pelnezaBuilding.UpgradeImmediately();
                    else
                        _pelnezaBuilding.StartUpgrade();
                });
        }
        else
        {
            var reason = _pelnezaBuilding.ReasonWhyCantUpgrade();
            // An info popup appears only when a reason exists and translates to non-empty text;
            // otherwise the press does nothing visible.
            if(reason != null && !string.IsNullOrEmpty(reason.Translate()))
            {
                IXBERO.Core.SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(
                    GenericPopupRequest.GetInfoPopup(Building.LocalName, reason));
            }
        }
    }

    // --------------------------------------------------
    // Private
    private void SetBuildingAndContent(LanvoRix.Building building, BuildingPopupContent content)
    {
        // Building is set before the switch because its setter fills _pelnezaBuilding, which every
        // case below reads.
        Building = building;
        // Content is set before the view calls because the value getters and BuyOrUpgrade read it
        // on later refreshes.
        Content = content;
        switch (content) {
            // Info reads only _building for surface and size, so it also works for a building that
            // is not a PELNEZABuilding.
            case BuildingPopupContent.Info:
                ((BuildingPopupView) View).HideUpgradeButton();
                if(_pelnezaBuilding != null && !_pelnezaBuilding.Activated)
                    ((BuildingPopupView) View).SetSubtitle(Localization.Key("building_activate"));
                else
                    ((BuildingPopupView) View).HideSubtitle();
                ((BuildingPopupView) View).SetSurfaceType(_building, false);
                ((BuildingPopupView) View).SetSize(_building.tile.size);
                BonusField = BonusFieldContent.Empty;
                break;

            // Activate, Upgrade and Preview read _pelnezaBuilding without a null check, so they
            // need a PELNEZABuilding or a NullReferenceException is thrown.
            case BuildingPopupContent.Activate:
                ((BuildingPopupView) View).SetButtonCosts(_pelnezaBuilding.UpgradeCost, _pelnezaBuilding.UpgradeTime,
                    _pelnezaBuilding.UpgradeImmediatelyCost);
                ((BuildingPopupView) View).SetSubtitle(Localization.Key("building_activate"));
                ((BuildingPopupView) View).SetSurfaceType(_pelnezaBuilding, false);
                ((BuildingPopupView) View).SetSize(_pelnezaBuilding.tile.size);
                BonusField = BonusFieldContent.Empty;
                break;

            case BuildingPopupContent.Upgrade:
                ((BuildingPopupView) View).SetButtonCosts(_pelnezaBuilding.UpgradeCost, _pelnezaBuilding.UpgradeTime,
                    _pelnezaBuilding.UpgradeImmediatelyCost);
                // Activation counts as a level for activatable buildings, so one level is taken
                // off: an activatable building at CurrentLevel 3 shows "level 3" in the subtitle,
                // a non-activatable one "level 4".
                var shownLevel = _pelnezaBuilding.CurrentLevel - (_pelnezaBuilding.activatable ? 1 : 0);
                ((BuildingPopupView) View).SetSubtitle(
                    Localization.Format(Localization.Key("upgrade_to_level_x"), Localization.Integer(shownLevel + 1)));

                // Only Upgrade mode turns on the next-level delta column.
                BonusField = BonusFieldContent.DeltaWithNextLevel;
                ((BuildingPopupView) View).SetSurfaceType(_pelnezaBuilding, false);
                ((BuildingPopupView) View).SetSize(_pelnezaBuilding.tile.size);
                break;

            case BuildingPopupContent.Preview:
                ((BuildingPopupView) View).SetButtonCosts(_pelnezaBuilding.PurchasePrice, _pelnezaBuilding.constructionTime,
                    _pelnezaBuilding.GetImmediateConstructionCost());

                // A NoBuildLand requirement hides the subtitle; any other value builds a key from
                // the lower-cased enum name, so a member named Xyz gives "surfacetype_xyz".
                int surfaceType = building.tile.requiredGridType;
                if(surfaceType == (int) SurfaceType.NoBuildLand)
                    ((BuildingPopupView) View).HideSubtitle();
                else
                {
                    var surfaceTypeKey = ((SurfaceType) surfaceType).ToString().ToLower();
                    var translationKey = $"surfacetype_{surfaceTypeKey}";
                    ((BuildingPopupView) View).SetSubtitle(Localization.Format(Localization.Key("must_be_built_on"),
                        Localization.Key(translationKey)));
                }
                ((BuildingPopupView) View).SetSurfaceType(_pelnezaBuilding, true);
                ((BuildingPopupView) View).SetSize(new LanvoRix.GridSize(_pelnezaBuilding.tile.gridSizeU, _pelnezaBuilding.tile.gridSizeV));
                BonusField = BonusFieldContent.Empty;
                break;
            // Any other mode shows no second column and leaves the view's buttons and subtitle
            // untouched.
            default:
                BonusField = BonusFieldContent.Empty;
                break;
        }

        ((BuildingPopupView) View).UpdateInfo(_building);
        // The enumerator is stored in _updateInfoRoutine in the same step so Leave can stop it.
        StartCoroutine(
            _updateInfoRoutine =
                UpdateBuildingInfoRoutine());
    }

    private IEnumerator UpdateBuildingInfoRoutine()
    {
        // Sprites are set once; after that the loop only refreshes the info lines.
        if(_building != null)
        {
            ((BuildingPopupView) View).SetBuildingSprites(_building);
            while(_building != null)
            {
                // Leaving the state ends the loop even if Leave did not stop the coroutine.
                if(!_isInState)
                    yield break;

                FillProperties();

                // The wait is divided by the game time scale: a refresh rate of 2 at scale 2 waits
                // 1; at scale 0 the raw rate is used so nothing divides by zero.
                var timeScale = IXBERO.Scheduling.Timing.GameScale;
                if(timeScale == 0)
                    yield return new WaitForGameTimeSeconds(_building.InfoRefreshRate);
                else
                    yield return new WaitForGameTimeSeconds(_building.InfoRefreshRate/timeScale);
            }
        }
    }

    private void FillProperties()
    {
        // The building decides which lines appear; the view is given the full list before each
        // line is filled.
        var         properties = _building.ShownProperties;
        BuildingPopupView view = (BuildingPopupView) View;

        view.SetBuildingProperties(properties);

        var count = properties.Count;
        for(int i = 0; i < count; i++)
        {
            var     property = properties[i];
            ILocalizedString value    = GetValue(property);
            ILocalizedString diff;
            switch (BonusField)
            {
                // The default label shares the Empty case, so an unknown BonusField value leaves
                // the second column blank.
                default:
                case BonusFieldContent.Empty:
                    diff = Localization.EmptyLocalizedString;
                    break;
                case BonusFieldContent.DeltaWithNextLevel:
                    diff = GetLevelUp(property);
                    break;
                case BonusFieldContent.Boost:
                    diff = GetBoost(property);
                    break;
            }
            view.SetInfoLine(property, value, diff);
            // Only the festival profit line gets an icon, taken from the building.
            if(property == BuildingProperty.FestivalProfit)
                view.SetInfoLineIcon(property, _building);
        }
    }

    /// <summary>
    /// Maps a property to its value getter; the three time properties share TimeUntilProfitValue,
    /// and an unmapped property shows the literal text "ERROR".
    /// </summary>
    private ILocalizedString GetValue(BuildingProperty property)
    {
        switch (property) {
            case BuildingProperty.ConstructionXp:        return ConstructionXpValue;
            case BuildingProperty.Employees:             return EmployeesValue;
            case BuildingProperty.Happiness:             return HappinessValue;
            case BuildingProperty.People:                return PeopleValue;
            case BuildingProperty.Profit:                return ProfitValue;
            case BuildingProperty.ProfitXp:              return ProfitXpValue;
            case BuildingProperty.TimeUntilProfit:
            case BuildingProperty.FestivalBoostableTimeUntilProfit:
            case BuildingProperty.FestivalBoostedTimeUntilProfit:
                return TimeUntilProfitValue;
            case BuildingProperty.FestivalProfit:        return FestivalProfitValue;
        }
        return Localization.Literal("ERROR");
    }

    /// <summary>
    /// Maps a property to its boost text; FestivalProfit has none, and an unmapped property shows
    /// "ERROR".
    /// </summary>
    private ILocalizedString GetBoost(BuildingProperty property)
    {
        switch (property) {
            case BuildingProperty.ConstructionXp:        return ConstructionXpBoost;
            case BuildingProperty.Employees:             return EmployeesBoost;
            case BuildingProperty.Happiness:             return HappinessBoost;
            case BuildingProperty.People:                return PeopleBoost;
            case BuildingProperty.Profit:                return ProfitBoost;
            case BuildingProperty.ProfitXp:              return ProfitXpBoost;
            case BuildingProperty.TimeUntilProfit:
            case BuildingProperty.FestivalBoostableTimeUntilProfit:
            case BuildingProperty.FestivalBoostedTimeUntilProfit:
                return TimeUntilProfitBoost;
            case BuildingProperty.FestivalProfit:        return Localization.EmptyLocalizedString;
        }
        return Localization.Literal("ERROR");
    }

    /// <summary>
    /// Maps a property to its next-level gain, used only when BonusField is DeltaWithNextLevel;
    /// FestivalProfit has no gain and an unmapped property shows "ERROR".
    /// </summary>
    private ILocalizedString GetLevelUp(BuildingProperty property)
    {
        switch (property) {
            case BuildingProperty.ConstructionXp:        return ConstructionXpLevelUp;
            case BuildingProperty.Employees:             return EmployeesLevelUp;
            case BuildingProperty.Happiness:             return HappinessLevelUp;
            case BuildingProperty.People:                return PeopleLevelUp;
            case BuildingProperty.Profit:                return ProfitLevelUp;
            case BuildingProperty.ProfitXp:              return ProfitXpLevelUp;
            case BuildingProperty.TimeUntilProfit:
            case BuildingProperty.FestivalBoostableTimeUntilProfit:
            case BuildingProperty.FestivalBoostedTimeUntilProfit:
                return TimeUntilProfitLevelUp;
            case BuildingProperty.FestivalProfit:        return Localization.EmptyLocalizedString;
        }
        return Localization.Literal("ERROR");
    }
}
