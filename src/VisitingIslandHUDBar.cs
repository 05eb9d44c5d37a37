/*
 * Fills a HUD bar's labels and radial fill with a player's name, score, population and level,
 * shows or hides the bar, and asks the popup manager for a login popup when its button is clicked.
 */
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
    /// <summary>
    /// Show and Hide toggle only this object, not the GameObject this component sits on.
    /// </summary>
    [SerializeField]
    private GameObject _viewGameObject;
    /// <summary>
    /// Argument order matters: score, population, level, level progress.
    /// </summary>
    public void SetData(string playername, int score, int population, int level, int levelProgress)
    {
        // Level, population and score go through Localization.Integer, while the player name is
        // wrapped with Literal.
        _levelLabel.LocalizedString = PELNEZA.Translation.Localization.Integer(level);
        // levelProgress is a percent: 45 fills the ring to 0.45; Unity clamps fillAmount to 0..1.
        _levelRadialFill.fillAmount = levelProgress / 100f;
        _playerNameLabel.LocalizedString = PELNEZA.Translation.Localization.Literal(playername);
        _popLabel.LocalizedString = PELNEZA.Translation.Localization.Integer(population);
        _scoreLabel.LocalizedString = PELNEZA.Translation.Localization.Integer(score);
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
        // Each click builds a new request and hands it to the PopupManager singleton instead of
        // opening a popup here.
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new ALDEFENLoginPopupRequest());
    }
}
