/*
 * Stores string settings by key, with a separate value list for each store platform plus a shared
 * default list, and is marked serializable so Unity can save it. The lists are parallel: entry i
 * of every list belongs to _keys[i]. The constructor keeps them aligned by adding one empty entry
 * to each list per key. GetSetting finds the key's index and reads the running platform's list at
 * that position, falling back to the shared list.
 */
using IXBERO.Core;
using System.Collections.Generic;
using UnityEngine;

namespace LanvoRix
{
	[System.Serializable]
	public class PlatformDependentSettings
	{
		IGameInterface _gameInterface;
		
		/// <summary>
		/// Looks up IGameInterface through ServiceLocator on first use and caches it; if the lookup
		/// returns null, the next access tries again.
		/// </summary>
		protected IGameInterface gameInterface
		{
			get
			{
				if(_gameInterface == null)
				{
					_gameInterface = ServiceLocator.Find<IGameInterface>();
				}
				return _gameInterface;
			}
		}
		
		[SerializeField]
		List<string> _keys;
		
		[SerializeField]
		List<string> _iosValues = new List<string>();
		
		[SerializeField]
		List<string> _androidValues = new List<string>();
		
		[SerializeField]
		List<string> _windowsStoreValues = new List<string>();
		
		[SerializeField]
		List<string> _osxStoreValues = new List<string>();
		
		[SerializeField]
		List<string> _amazonValues = new List<string>();
		
		[SerializeField]
		List<string> _values = new List<string>();
		
		/// <summary>
		/// Duplicate keys are all stored, but GetSetting matches the first occurrence, so values at
		/// later duplicates are never returned.
		/// </summary>
		public PlatformDependentSettings(List<string> keys)
		{
			_keys = new List<string>();
			_values = new List<string>();
			_iosValues = new List<string>();
			_androidValues = new List<string>();
			_windowsStoreValues = new List<string>();
			_osxStoreValues = new List<string>();
			_amazonValues = new List<string>();
			
			foreach(var key in keys)
			{
				_keys.Add(key);
				_values.Add(string.Empty);
				_iosValues.Add(string.Empty);
				_androidValues.Add(string.Empty);
				_windowsStoreValues.Add(string.Empty);
				_osxStoreValues.Add(string.Empty);
				_amazonValues.Add(string.Empty);
			}
				
		}
		
		public string GetSetting(string key)
		{
			// An unknown key yields index -1, which GetInternalSetting rejects for every list, so
			// the result is string.Empty.
			var index = _keys.FindIndex(match => match.Equals(key));
			string setting = string.Empty;
			
			// The running platform's list is read. Amazon's devices report Android, and any other
			// platform reads the Android list too.
			switch(Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					setting = GetInternalSetting(index, _iosValues);
					break;
				case RuntimePlatform.WSAPlayerX86:
				case RuntimePlatform.WSAPlayerX64:
				case RuntimePlatform.WSAPlayerARM:
					setting = GetInternalSetting(index, _windowsStoreValues);
					break;
				case RuntimePlatform.OSXPlayer:
					setting = GetInternalSetting(index, _osxStoreValues);
					break;
				default:
					setting = GetInternalSetting(index, _androidValues);
					break;
			}
			
			// An empty platform value falls back to _values. If both are empty, the result is
			// string.Empty.
			return string.IsNullOrEmpty(setting) ? GetInternalSetting(index, _values) : setting;
		}
		
		/// <summary>
		/// The bounds check means a list shorter than _keys returns empty instead of throwing: for
		/// example, index 3 against a two-entry list gives string.Empty.
		/// </summary>
		private string GetInternalSetting(int index,List<string> valuesList)
		{
			if(index >= 0 && index < valuesList.Count && !string.IsNullOrEmpty(valuesList[index]))
				return valuesList[index];
				
			return string.Empty;
		}
	}
}
