using System.Collections.Generic;
using System.Linq;
using Engine.DependencyTree;

/// <summary>
/// Lists the active quests that are not finished, or the daily ones, a row each.
/// </summary>
public class QuestPopupState : PopupBaseState
{
    public List<Dependency> Quests { get; private set; }

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        var tree = DependencyTree.Instance;
        tree.UpdateProgress();
        bool daily = ((QuestPopupRequest)request).Daily;
        Quests = tree.Quests.Where(q => tree.DailyQuests.Contains(q) == daily && q.IsActive && !(q.IsAchieved && q.RewardClaimed)).ToList();
        ((QuestPopupView)View).ShowQuests(Quests);
    }
}
