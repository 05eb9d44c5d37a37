/*
 * Shows the daily reward streak and the reward for the given day.
 */
using PELNEZA.Translation;
using UnityEngine;

public class DailyRewardPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _streakLabel;
    [SerializeField] private LocalizedText _rewardLabel;
    #pragma warning restore 0649

    public void UpdateView(int streak, int dayIndex)
    {
        _streakLabel.LocalizedString = Localization.Format(Localization.Key("daily_reward.streak"), Localization.Integer(streak));
        // Only the manager's reward currency is read from that day's reward, and only its amount
        // is shown.
        _rewardLabel.LocalizedString = Localization.Integer(DailyRewardsManager.Instance.GetReward(dayIndex).GetValue(DailyRewardsManager.RewardCurrency));
    }
}
