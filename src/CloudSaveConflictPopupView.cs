/*
 * Shows the level of the cloud save next to the player's level so the two can be compared.
 */
using PELNEZA.Translation;
using UnityEngine;

public class CloudSaveConflictPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _cloudLevelLabel;
    [SerializeField] private LocalizedText _playerLevelLabel;
    #pragma warning restore 0649

    public void Set(int cloudLevel, int playerLevel)
    {
        // Both labels use the same format key, so only their place in the popup tells them apart.
        _cloudLevelLabel.LocalizedString = Localization.Format(Localization.Key("cloud_save.level"), Localization.Integer(cloudLevel));
        _playerLevelLabel.LocalizedString = Localization.Format(Localization.Key("cloud_save.level"), Localization.Integer(playerLevel));
    }
}
