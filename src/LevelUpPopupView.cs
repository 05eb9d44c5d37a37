/*
 * Shows the reached level and one entry per unlocked building, each copied from a template and
 * played in with its slide-in tween.
 */
using System.Collections.Generic;
using PELNEZA.Translation;
using UnityEngine;

public class LevelUpPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _level;
    [SerializeField] private LevelUpBuilding _buildingPrefab;
    #pragma warning restore 0649

    public List<LevelUpBuilding> Buildings { get; private set; }

    public void Show(int level, IEnumerable<PELNEZABuilding> buildings)
    {
        _level.LocalizedString = Localization.Integer(level);
        // Replaced on each Show, so it holds only the entries of the latest call.
        Buildings = new List<LevelUpBuilding>();
        foreach (var building in buildings)
        {
            var entry = Instantiate(_buildingPrefab, transform);
            entry.SetBuilding(level, building);
            entry.SlideInTweener.Play();
            Buildings.Add(entry);
        }
        // The template is hidden only after the copies are made, so each copy starts with the
        // template's active state at the time it was made.
        _buildingPrefab.gameObject.SetActive(false);
    }
}
