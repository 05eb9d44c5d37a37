/*
 * Base for ad singletons that keep their state in Forever storage under their class name, and that
 * rotate through ID lists with CycleNext.
 */
using System;
using IXBERO.Storage;
using UnityEngine;

namespace LanvoRix.Ads {
	public class StatefulAdSingleton<T> : StatefulSingleton<T> where T : StatefulAdSingleton<T>, new()
	{
		
		protected override void OnNewGameState()
		{
		}

		protected override string GetStorageKey()
		{
			return GetType().Name;
		}

		protected override StorageLifecycle GetLifecycle()
		{
			return StorageLifecycle.Forever;
		}

		protected static string KeyForType(InterstitialType type)
		{
			// For example, InterstitialType.Payer gives "Index_Payer".
			return string.Format("Index_{0}", type);
		}

		public TId CycleNext<TId>(string key, TId[] ids) where TId : class
		{
			if (ids.Length == 0)
				return null;

			int lastIndex = Convert.ToInt32(GetValue(key, -1));

			// With no stored index (default -1), or with one out of range after the list shrank, a
			// random start is chosen; otherwise the index advances and wraps, so a last index of 2
			// with 3 ids gives 0.
			if (lastIndex < 0 || lastIndex >= ids.Length)
				lastIndex = UnityEngine.Random.Range(0, ids.Length);
			else
				lastIndex = (lastIndex + 1) % ids.Length;

			SetValue(key, lastIndex);

			return ids[lastIndex];
		}

		public void Save()
		{
			Storage.SaveLifecycle(GetLifecycle());
		}
	}
}
