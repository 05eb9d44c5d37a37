/*
 * When the popup opens, finds the buildings that unlock at the requested level among the current
 * island's builder prefabs and passes them, with the level, to the view.
 */
using System.Linq;
using LanvoRix;

public class LevelUpPopupState : PopupBaseState
{
    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        // The request must be a LevelUpPopupRequest, or the cast throws.
        int level = ((LevelUpPopupRequest)request).Level;
        // With no current island the list is empty. Prefabs without a PELNEZABuilding are skipped.
        var buildings = IsometricIsland.Current == null ? new PELNEZABuilding[0] : IsometricIsland.Current.Builder.prefabs
            .Select(p => p.GetComponent<PELNEZABuilding>()).Where(b => b != null && b.unlockLevels.Contains(level)).ToArray();
        ((LevelUpPopupView)View).Show(level, buildings);
    }
}
