using System.Linq;
using IXBERO.Core;

/// <summary>
/// The players that the game's server knows, the best score first, among them the player, whose
/// game sends its figures first. A tap on another player's row visits their island.
/// </summary>
public class LeaderboardsPopupState : PopupBaseState
{
    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        var services = PELNEZAQuanoTroServices.InstanceIfAvailable;
        if (services == null)
            return;
        services.PublishPlayer();
        ((LeaderboardsPopupView)View).UpdateView(this, services.GetPlayers().OrderByDescending(p => p.Score).ToList(), services.InstallUuid);
    }

    public void Visit(VisitingPlayer player)
    {
        if (player.InstallUuid == PELNEZAQuanoTroServices.Instance.InstallUuid)
            return;
        ClosePopup(() => SingletonMonobehaviour<PELNEZAVisitingIslandsManager>.Instance.Visit(player));
    }
}
