using System;
using System.Collections;
using PELNEZA;
using PELNEZA.Translation;
using IXBERO.Scheduling;

public class BuildingSpeedupPopupState : PopupBaseState
{
    private PELNEZABuilding   _building;
    private decimal       _goldcost;
    private UnityEngine.Coroutine _updateInfoRoutine;

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);

        _building = ((BuildingSpeedupPopupRequest) request).Building;

        // The view is filled once right away instead of after the first wait. This may close the
        // popup at once if nothing is left to speed up.
        UpdateInfo();

        // The routine is started only once, even if OpenPopup runs again while it is live, and
        // not when UpdateInfo has closed the popup already.
        if(_updateInfoRoutine == null && _building != null)
            _updateInfoRoutine = StartCoroutine(UpdateInfoRoutine());
    }

    public override void ClosePopup(Action callback, bool animate, bool synchronous)
    {
        // Clearing _building turns UpdateInfo and SpeedupGold into no-ops for anything that fires
        // after closing.
        _building = null;
        if(_updateInfoRoutine != null)
        {
            StopCoroutine(_updateInfoRoutine);
            _updateInfoRoutine = null;
        }

        base.ClosePopup(callback, animate, synchronous);
    }

    //--Buttons

    public void SpeedupGold()
    {
        if(_building == null)
            return;

        // Pay gold price. If enough gold was available speedup.
        var resourcePrice = new LanvoRix.Currencies("Gold", _goldcost);
        // The popup closes only when SpendCurrencies returns true, else it stays and says so. The
        // speedup itself runs in the callback.
        if(IXBERO.Core.SingletonMonobehaviour<PELNEZAGameState>.Instance.SpendCurrencies(resourcePrice, SpeedupBuildingAction(_building)))
            ClosePopup();
        else
            IXBERO.Core.SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key("oops_three_dots"), Localization.Key("not_enough_gold")));
    }

    //--Speedup execution

    private static Action<bool, LanvoRix.Currencies> SpeedupBuildingAction(PELNEZABuilding building)
    {
        return (success, spent) =>
        {
            if(success)
            {
                // The gold spent is rounded to a whole number for the stats.
                IXBERO.Core.SingletonMonobehaviour<PELNEZAGameStats>.Instance.AddSpeedupExecuted(UnityEngine.Mathf.RoundToInt((float) spent.GetValue("Gold")));

                // Skip speedup or upgrade time.
                if(building.IsUpgrading)
                    building.FinishUpgrade();
                else if(building.State == LanvoRix.BuildingState.Constructing)
                    building.FinishConstruction();
                else if(building.State == LanvoRix.BuildingState.Demolishing)
                    building.FinishDemolishing();
                else if(building.State == LanvoRix.BuildingState.WaitingForDemolishing)
                {
                    CityIsland.Current.isometricIsland.destroyer.CancelDestroyBuilding(building);
                    building.FinishDemolishing();
                }
            }
        };
    }

    private void UpdateInfo()
    {
        if(!_isInState || _building == null)
            return;

        // Get time left.
        double timeLeft;
        if(_building.IsUpgrading)
            timeLeft = _building.UpgradeTimeLeft;
        else if(_building.State == LanvoRix.BuildingState.Constructing)
            timeLeft = _building.ConstructionTimeLeft;
        else if(_building.State == LanvoRix.BuildingState.Demolishing || _building.State == LanvoRix.BuildingState.WaitingForDemolishing)
            timeLeft = _building.DemolishTimeLeft;
        else
        {
            // Nothing more to speedup.
            ClosePopup();
            return;
        }

        // The cost is reread every tick, so SpeedupGold charges the price last shown.
        _goldcost = _building.SpeedupCostGold;

        ((BuildingSpeedupPopupView) View).UpdateInfo(timeLeft, _goldcost);
    }

    private IEnumerator UpdateInfoRoutine()
    {
        while(true)
        {
            // Update once per second.
            UpdateInfo();

            yield return new WaitForGameTimeSeconds(1);
        }
    }
}
