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
        get
        {
            if (!Activated || !IsConstructed)
                return 0;
            int happiness = baseHappinessValue;
            for (int level = 2; level <= CurrentLevel; level++)
                happiness += UpgradeHappiness(level);
            return happiness;
        }
    }

    /// <summary>
    /// The happiness that reaching the level adds.
    /// </summary>
    public int UpgradeHappiness(int level)
    {
        return level > 1 && level <= maximumLevel ? happinessPerLevel : 0;
    }
}
