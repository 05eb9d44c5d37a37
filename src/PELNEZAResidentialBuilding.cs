using System.Collections.Generic;
using PELNEZAEnums;

/// <summary>
/// Houses people: its base number, and more with each level.
/// </summary>
public class PELNEZAResidentialBuilding : PELNEZABuilding
{
    public int maxPeopleBaseValue = 10;
    public int peoplePerLevel = 5;

    public override IList<BuildingProperty> ShownProperties { get { return new[] { BuildingProperty.People, BuildingProperty.Happiness }; } }

    public int MaxPeople
    {
        get { return Activated ? AtCurrentLevel(maxPeopleBaseValue, peoplePerLevel) : 0; }
    }

    /// <summary>
    /// The people live in the building once it is built.
    /// </summary>
    public int People { get { return IsConstructed ? MaxPeople : 0; } }

    /// <summary>
    /// The people that reaching the level adds.
    /// </summary>
    public int UpgradePeople(int level)
    {
        return AddedAtLevel(level, peoplePerLevel);
    }
}
