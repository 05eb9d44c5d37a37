using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using PELNEZA;
using LanvoRix;

/// <summary>
/// The bulldozer's queue: each building being or waiting to be demolished, with the time until it
/// is gone; one can be sped up or kept.
/// </summary>
public class BulldozerQueuePopupState : PopupBaseState
{
    private static Destroyer Destroyer { get { return CityIsland.Current.isometricIsland.destroyer; } }

    public List<PELNEZABuilding> Buildings { get { return Destroyer.DemolishList.OfType<PELNEZABuilding>().ToList(); } }

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        StartCoroutine(UpdateInfoRoutine());
    }

    public void Speedup(PELNEZABuilding building)
    {
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new BuildingSpeedupPopupRequest(building));
    }

    public void CancelDemolish(PELNEZABuilding building)
    {
        Destroyer.CancelDestroyBuilding(building);
        building.CancelDemolishing();
        // The lines show the queue at once, so a second tap on the kept one's line reaches the next.
        StopAllCoroutines();
        StartCoroutine(UpdateInfoRoutine());
    }

    private IEnumerator UpdateInfoRoutine()
    {
        while (_isInState)
        {
            if (Buildings.Count == 0)
            {
                ClosePopup();
                yield break;
            }
            ((BulldozerQueuePopupView)View).SetItems(Buildings, b => Destroyer.GetTimeTillDestroyed(b));
            yield return new WaitForGameTimeSeconds(1);
        }
    }
}
