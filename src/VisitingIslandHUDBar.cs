using UnityEngine;
using IXBERO.Core;
using UnityEngine.UI;

public class VisitingIslandHUDBar : MonoBehaviour
{
    [SerializeField]
    private Image _levelRadialFill;
    [SerializeField]
    private LocalizedText _levelLabel;
    [SerializeField]
    private LocalizedText _playerNameLabel;
    [SerializeField]
    private LocalizedText _popLabel;
    [SerializeField]
    private LocalizedText _scoreLabel;
    [SerializeField]
    private GameObject _viewGameObject;
    /// <summary>
    /// Argument order matters: score1 is score, score2 population, score3 level, score4 level
    /// progress.
    /// </summary>
    public void SetData(string playername, int score1, int score2, int score3, int score4)
    {
        _levelLabel.LocalizedString = PELNEZA.Translation.Localization.Integer(score3);
        // score4 is a percent: 45 fills the ring to 0.45; Unity clamps fillAmount to 0..1.
        _levelRadialFill.fillAmount = score4 / 100f;
        // Literal keeps the player name untranslated.
        _playerNameLabel.LocalizedString = PELNEZA.Translation.Localization.Literal(playername);
        _popLabel.LocalizedString = PELNEZA.Translation.Localization.Integer(score2);
        _scoreLabel.LocalizedString = PELNEZA.Translation.Localization.Integer(score1);
    }
    public void Show()
    {
        _viewGameObject.SetActive(true);
    }
    public void Hide()
    {
        _viewGameObject.SetActive(false);
    }
    public void LoginClicked()
    {
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new ALDEFENLoginPopupRequest());
    }
}
