/*
 * Keeps an owned count per reward building name and saves it through the sibling Serializing
 * component's OnSerialize and OnDeserialize callbacks. The available amount is the owned count
 * minus the number PELNEZAGameStats reports for that name, when stats exist. Each effective add or
 * remove saves at once, but only after OnDeserialized has set the Serializing reference.
 */
using System.Collections.Generic;
using IXBERO.Core;
using LanvoRix;
using UnityEngine;
using PELNEZA;

[RequireComponent(typeof(Serializing))]
public sealed class PELNEZARewardBuildingInventory : SingletonMonobehaviour<PELNEZARewardBuildingInventory>
{
    private Serializing _serializing;
    private PELNEZAGameStats _stats;

    private Dictionary<string, int> _inventory = new Dictionary<string, int>();
    private const string InventoryKey = "inventory";

    private void OnDeserialized()
    {
        // The only place this reference is set; until then Serialize does nothing.
        _serializing = GetComponent<Serializing>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _stats = null;
    }

    /// <summary>
    /// Builds a new list on each access, leaving out names whose available amount is zero or less.
    /// </summary>
    public List<string> AvailableBuildings
    {
        get
        {
            var result = new List<string>();
            foreach (var pair in _inventory)
            {
                if (GetAmountAvailable(pair.Key) > 0)
                {
                    result.Add(pair.Key);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// With 3 owned and NumberOf returning 2, this returns 1; it can go negative if more are
    /// counted than owned. Unknown names give 0.
    /// </summary>
    public int GetAmountAvailable(string buildingName)
    {
        if (_inventory.ContainsKey(buildingName))
        {
            var reserved = 0;
            if (GameStats != null)
            {
                reserved = GameStats.NumberOf(buildingName);
            }

            return _inventory[buildingName] - reserved;
        }

        return 0;
    }

    public void AddBuilding(string buildingName, int amount = 1)
    {
        // Zero or negative amounts change nothing and do not save.
        if (amount > 0)
        {
            if (_inventory.ContainsKey(buildingName))
            {
                _inventory[buildingName] += amount;
            }
            else
            {
                _inventory.Add(buildingName, amount);
            }

            Serialize();
        }
    }

    public void RemoveBuilding(string buildingName, int amount = 1)
    {
        if (amount > 0)
        {
            // Removing as many as stored, or more, deletes the key instead of leaving 0: with 2
            // stored, removing 2 removes the entry.
            if (_inventory.ContainsKey(buildingName) && amount < _inventory[buildingName])
            {
                _inventory[buildingName] -= amount;
            }
            else
            {
                _inventory.Remove(buildingName);
            }

            Serialize();
        }
    }

    private void Serialize()
    {
        if (_serializing)
        {
            _serializing.Serialize();
        }
    }

    private PELNEZAGameStats GameStats
    {
        get
        {
            // Retries on each access until the stats instance is available, then caches it.
            if (_stats == null && PELNEZAGameStats.IsAvailable)
            {
                _stats = PELNEZAGameStats.Instance;
            }

            return _stats;
        }
    }

    //------------------------------------------------------------------------------
    // SAVING & LOADING
    //------------------------------------------------------------------------------
    private void OnSerialize(Dictionary<string, object> values)
    {
        var dictionary = new StorageDictionary(values);
        dictionary.Set(InventoryKey, _inventory);
    }


    private void OnDeserialize(Dictionary<string, object> values)
    {
        var dictionary = new StorageDictionary(values);
        // Replaces the whole inventory with the loaded one.
        _inventory = dictionary.GetDictionary<int>(InventoryKey);
    }
}
