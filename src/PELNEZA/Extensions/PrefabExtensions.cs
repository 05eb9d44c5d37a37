/*
 * Instantiates a component's prefab under a parent and activates the copy whatever the template's
 * own state, so hidden templates can stay in the scene. The LayoutGroup overloads forward to the
 * Transform one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA.Extensions
{
	/// <summary>
	/// An active copy of a prefab under a parent.
	/// </summary>
	public static class PrefabExtensions
	{
		public static T InstantiatePrefab<T>(this T prefab, Transform parent) where T : Component
		{
			var copy = Object.Instantiate(prefab, parent);
			copy.gameObject.SetActive(true);
			return copy;
		}

		public static T InstantiatePrefab<T>(this T prefab, LayoutGroup parent) where T : Component
		{
			return prefab.InstantiatePrefab(parent.transform);
		}

		public static T InstantiatePrefab<T>(this MonoBehaviour owner, T prefab, LayoutGroup parent) where T : Component
		{
			return prefab.InstantiatePrefab(parent.transform);
		}
	}
}
