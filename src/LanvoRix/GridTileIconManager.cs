/*
 * Keeps at most one icon per type under this object, made from the serialized prefab list. After
 * each add or remove, only the icon of the highest Priority is shown and the others are hidden.
 * SetIcon and RemoveIcon keep the dictionary and each icon's destroyed event in step. An icon
 * destroyed by other code drops out through OnIconDestroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELNEZAEnums;
using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// The icons above one tile or vehicle, one of each type; only the one of the highest priority shows.
    /// </summary>
    public class GridTileIconManager : MonoBehaviour
    {
        [Serializable]
        public struct IconPrefab
        {
            public GridTileIconType type;
            public GridTileIcon prefab;
        }

        [SerializeField]
        private IconPrefab[] _iconPrefabs = new IconPrefab[0];

        private readonly Dictionary<GridTileIconType, GridTileIcon> _icons = new Dictionary<GridTileIconType, GridTileIcon>();

        public T SetIcon<T>(GridTileIconType type) where T : GridTileIcon
        {
            GridTileIcon icon;
            if (!_icons.TryGetValue(type, out icon))
            {
                // When no entry has the type, FirstOrDefault on the struct array yields a default
                // IconPrefab with a null prefab, which leads to the blank icon.
                var prefab = _iconPrefabs.FirstOrDefault(p => p.type == type).prefab;
                // Missing art: a blank icon of the type.
                icon = prefab != null ? Instantiate(prefab, transform) : new GameObject(type.ToString()).AddComponent<T>();
                // Reparents with worldPositionStays false, so the icon's local position is taken
                // relative to this object; this matters most for the blank one created at the
                // scene root.
                icon.transform.SetParent(transform, false);
                _icons[type] = icon;
                icon.GridTileIconDestroyedEvent += OnIconDestroyed;
                Refresh();
            }
            // An existing icon is returned unchanged, so the cast needs it to have been created as
            // T or a subclass of T.
            return (T)icon;
        }

        public void RemoveIcon(GridTileIconType type)
        {
            GridTileIcon icon;
            if (_icons.TryGetValue(type, out icon))
            {
                _icons.Remove(type);
                // Unsubscribes before Remove, so OnIconDestroyed is not called for an icon already
                // taken out of the dictionary.
                icon.GridTileIconDestroyedEvent -= OnIconDestroyed;
                icon.Remove();
                Refresh();
            }
        }

        private void Refresh()
        {
            // The ordering is stable, so among equal priorities the first in the dictionary's
            // enumeration order is shown. With no icons, shown is null and nothing is shown.
            var shown = _icons.Values.OrderByDescending(i => i.Priority).FirstOrDefault();
            foreach (var icon in _icons.Values)
            {
                // Icons that are already inactive are left alone; only active ones get Hide.
                if (icon == shown)
                    icon.Show();
                else if (icon.gameObject.activeSelf)
                    icon.Hide();
            }
        }

        private void OnIconDestroyed(GridTileIcon icon)
        {
            // The matching pairs are copied with ToList first, because a dictionary can't change
            // while it is being enumerated. No Refresh follows this removal.
            foreach (var pair in _icons.Where(p => p.Value == icon).ToList())
                _icons.Remove(pair.Key);
        }
    }
}
