using System.Collections;
using System.Collections.Generic;
using IXBERO.Core;
using PELNEZA;

/// <summary>
/// The cranes at work: each building under construction or upgrade, with its time left; one can
/// be sped up.
/// </summary>
public class CraneQueuePopupState : PopupBaseState
{
    public List<PELNEZABuilding> Buildings { get { return SingletonMonobehaviour<PELNEZABuilderManager>.Instance.BuildingsInWork; } }

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        StartCoroutine(UpdateInfoRoutine());
    }

    public void Speedup(PELNEZABuilding building)
    {
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new BuildingSpeedupPopupRequest(building));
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
            ((CraneQueuePopupView)View).SetItems(Buildings, b => b.IsUpgrading ? b.UpgradeTimeLeft : b.ConstructionTimeLeft);
            yield return new WaitForGameTimeSeconds(1);
        }
    }
}
