using System.Linq;
using LanvoRix;
using PELNEZAFestivalSystem;
using UnityEngine;

/// <summary>
/// The figures of the island: its people and their housing, its jobs and the people who hold them,
/// its happiness. They are followed every frame; a change is told with its key.
/// </summary>
[RequireComponent(typeof(CityIsland))]
public class PELNEZAIslandState : MonoBehaviour
{
    public delegate void ValueChangedEventHandler(string key, object oldValue, object newValue);
    public event ValueChangedEventHandler ValueChanged;

    public int Population { get; private set; }
    public int Housing { get; private set; }
    public int Jobs { get; private set; }
    public int Employees { get; private set; }
    public int AvailableHappiness { get; private set; }

    private void Update()
    {
        var buildings = GetComponent<CityIsland>().BuildingsOnIsland;
        int jobs = buildings.OfType<CommercialFestivalBuilding>().Sum(b => b.Employees);
        Set("Population", Population, Population = buildings.OfType<PELNEZAResidentialBuilding>().Sum(b => b.People));
        Set("Housing", Housing, Housing = buildings.OfType<PELNEZAResidentialBuilding>().Sum(b => b.MaxPeople));
        Set("Jobs", Jobs, Jobs = jobs);
        Set("Employees", Employees, Employees = Mathf.Min(jobs, Population));
        Set("Happiness", AvailableHappiness, AvailableHappiness = buildings.Sum(b => b.Happiness));
    }

    private void Set(string key, int oldValue, int newValue)
    {
        if (oldValue == newValue)
            return;
        PELNEZAGameState.Instance.SetIslandValue(GetComponent<CityIsland>().island, key, newValue);
        if (ValueChanged != null)
            ValueChanged(key, oldValue, newValue);
    }
}
