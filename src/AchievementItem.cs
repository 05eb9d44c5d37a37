using LanvoRix;
using UnityEngine;

/// <summary>
/// Component for one achievement entry, filled from an AchievementDefinition.
/// </summary>
public class AchievementItem : MonoBehaviour
{
    public void UpdateValues(AchievementDefinition achievement) {
    }
}
