using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// A row of the leaderboards: the rank, the player's name and score, marked when it is the player's.
/// </summary>
public class LeaderboardItem : MonoBehaviour
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _rankLabel;
    [SerializeField] private LocalizedText _nameLabel;
    [SerializeField] private LocalizedText _scoreLabel;
    [SerializeField] private GameObject _ownEntry;
    #pragma warning restore 0649

    private LeaderboardsPopupState _state;
    private VisitingPlayer _player;

    public void Initialize(LeaderboardsPopupState state, int rank, VisitingPlayer player, bool own)
    {
        _state = state;
        _player = player;
        _rankLabel.LocalizedString = Localization.Integer(rank);
        _nameLabel.LocalizedString = Localization.Literal(player.Name);
        _scoreLabel.LocalizedString = Localization.Integer(player.Score);
        _ownEntry.SetActive(own);
    }

    public void OnClicked()
    {
        _state.Visit(_player);
    }
}
