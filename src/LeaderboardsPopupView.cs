/*
 * Fills the leaderboard list with one row per player, in the order given, by copying a row
 * template.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardsPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LeaderboardItem _itemPrefab;
    [SerializeField] private Transform _items;
    #pragma warning restore 0649

    public void UpdateView(LeaderboardsPopupState state, List<VisitingPlayer> players, string ownInstallUuid)
    {
        // The template is hidden and each copy is activated, so only the copies show.
        _itemPrefab.gameObject.SetActive(false);
        for (int i = 0; i < players.Count; i++)
        {
            var item = Instantiate(_itemPrefab, _items);
            item.gameObject.SetActive(true);
            // The rank is the index plus one, so the first player is rank 1. A row is marked as
            // the player's own when its install uuid matches ownInstallUuid.
            item.Initialize(state, i + 1, players[i], players[i].InstallUuid == ownInstallUuid);
        }
    }
}
