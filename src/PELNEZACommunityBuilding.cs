using System.Collections.Generic;
using PELNEZAEnums;

/// <summary>
/// Makes the island happier: its base happiness, and more with each level.
/// </summary>
public class PELNEZACommunityBuilding : PELNEZABuilding
{
    public int happinessPerLevel = 5;

    public override IList<BuildingProperty> ShownProperties { get { return new[] { BuildingProperty.Happiness }; } }

    public override int Happiness
    {
        get { return Activated && IsConstructed ? AtCurrentLevel(baseHappinessValue, happinessPerLevel) : 0; }
    }

    /// <summary>
    /// The happiness that reaching the level adds.
    /// </summary>
    public int UpgradeHappiness(int level)
    {
        return AddedAtLevel(level, happinessPerLevel);
    }
}
