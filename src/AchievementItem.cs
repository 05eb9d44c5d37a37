/*
 * Fills one achievement row with a title, a value-over-target text, a progress bar and a claim
 * button that shows while unclaimed levels remain. The title uses the singular or plural key
 * chosen by the target for the current level. Clicking claim asks the parent manager to claim,
 * then redraws the row.
 */
using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour
{
    [SerializeField] private LocalizedText _title;
    [SerializeField] private LocalizedText _progress;
    [SerializeField] private Slider _progressBar;
    [SerializeField] private GameObject _claimButton;

    private AchievementDefinition _achievement;

    public void UpdateValues(AchievementDefinition achievement) {
        _achievement = achievement;
        int target = (int)achievement.ScaledTarget(achievement.Level);
        _title.LocalizedString = Localization.Format(Localization.Key(PELNEZAUtilities.IsSingular(target) ? achievement.TitleSingular : achievement.TitlePlural), Localization.Integer(target));
        _progress.LocalizedString = Localization.Format("{0} / {1}", Localization.Integer((int)achievement.ScaledValue), Localization.Integer(target));
        _progressBar.value = achievement.Progress;
        // The cast requires the achievement's parent to be a PELNEZAAchievementManager; any other
        // parent throws InvalidCastException.
        _claimButton.SetActive(((PELNEZAAchievementManager)achievement.Parent).UnclaimedLevels(achievement) > 0);
    }

    public void OnClaimClicked()
    {
        ((PELNEZAAchievementManager)_achievement.Parent).Claim(_achievement);
        UpdateValues(_achievement);
    }
}
