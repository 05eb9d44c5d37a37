namespace IXBERO.Storage
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using System.Text.Json;
	using UnityEngine;

	/// <summary>
	/// One dictionary of saved values for each <see cref="StorageLifecycle"/>, kept as a JSON file in
	/// the persistent data folder. Numbers come back with the type they were saved with: whole
	/// numbers as long, others as double.
	/// </summary>
	public class Storage
	{
		const string TimestampKey = "__timestamp";

		static readonly Dictionary<StorageLifecycle, Storage> _storages = new Dictionary<StorageLifecycle, Storage>();

		readonly StorageLifecycle _lifecycle;

		public delegate void NewGameEventHandler();

		public static event NewGameEventHandler NewGameEvent;

		Storage(StorageLifecycle lifecycle)
		{
			_lifecycle = lifecycle;
			Root = Load(FilePath);
			object timestamp;
			Root.TryGetValue(TimestampKey, out timestamp);
			Root.Remove(TimestampKey);
			UpdateTimestamp = timestamp is long ? new DateTime((long)timestamp, DateTimeKind.Utc) : DateTime.MinValue;
		}

		public Dictionary<string, object> Root { get; private set; }

		/// <summary>
		/// When this storage was last saved; <see cref="DateTime.MinValue"/> while it never was.
		/// </summary>
		public DateTime UpdateTimestamp { get; private set; }

		string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, _lifecycle + ".json"); }
		}

		public static Storage Get(StorageLifecycle lifecycle)
		{
			Storage storage;
			if (!_storages.TryGetValue(lifecycle, out storage))
			{
				storage = new Storage(lifecycle);
				_storages[lifecycle] = storage;
			}

			return storage;
		}

		/// <summary>
		/// The dictionary stored under key, created when absent.
		/// </summary>
		public Dictionary<string, object> GetDictionary(string key)
		{
			object value;
			if (!Root.TryGetValue(key, out value) || !(value is Dictionary<string, object>))
			{
				value = new Dictionary<string, object>();
				Root[key] = value;
			}

			return (Dictionary<string, object>)value;
		}

		public void Save()
		{
			UpdateTimestamp = DateTime.UtcNow;
			var data = new Dictionary<string, object>(Root);
			data[TimestampKey] = UpdateTimestamp.Ticks;
			File.WriteAllText(FilePath, DictToString(data));
		}

		public static void SaveLifecycle(StorageLifecycle lifecycle)
		{
			Get(lifecycle).Save();
		}

		public static void SaveAll()
		{
			foreach (StorageLifecycle lifecycle in Enum.GetValues(typeof(StorageLifecycle)))
				SaveLifecycle(lifecycle);
		}

		/// <summary>
		/// Forgets the loaded storages, so the next <see cref="Get"/> reads the files again.
		/// </summary>
		public static void Unload()
		{
			_storages.Clear();
		}

		static Dictionary<string, object> Load(string path)
		{
			if (!File.Exists(path))
				return new Dictionary<string, object>();

			try
			{
				return StringToDict(File.ReadAllText(path));
			}
			catch (Exception ex)
			{
				Debug.LogErrorFormat("Storage file {0} could not be read: {1}", path, ex.Message);
				return new Dictionary<string, object>();
			}
		}

		public static string DictToString(Dictionary<string, object> dict)
		{
			var builder = new StringBuilder();
			Write(builder, dict);
			return builder.ToString();
		}

		public static Dictionary<string, object> StringToDict(string json)
		{
			using (var document = JsonDocument.Parse(json))
			{
				return (Dictionary<string, object>)Read(document.RootElement);
			}
		}

		static void Write(StringBuilder builder, object value)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string || value is Enum)
			{
				builder.Append(JsonSerializer.Serialize(value.ToString()));
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is double || value is float || value is decimal)
			{
				// A double keeps a fraction or an exponent, so it is read back as a double.
				var text = Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
				builder.Append(text);
				if (text.IndexOfAny(new[] { '.', 'E' }) < 0)
					builder.Append(".0");
			}
			else if (value is System.Collections.IDictionary)
			{
				builder.Append('{');
				var first = true;
				foreach (System.Collections.DictionaryEntry pair in (System.Collections.IDictionary)value)
				{
					if (!first)
						builder.Append(',');
					first = false;
					builder.Append(JsonSerializer.Serialize(pair.Key.ToString())).Append(':');
					Write(builder, pair.Value);
				}
				builder.Append('}');
			}
			else if (value is System.Collections.IEnumerable)
			{
				builder.Append('[');
				var first = true;
				foreach (var item in (System.Collections.IEnumerable)value)
				{
					if (!first)
						builder.Append(',');
					first = false;
					Write(builder, item);
				}
				builder.Append(']');
			}
			else
			{
				builder.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
		}

		static object Read(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (var property in element.EnumerateObject())
						dict[property.Name] = Read(property.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var item in element.EnumerateArray())
						list.Add(Read(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long whole;
					var raw = element.GetRawText();
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out whole))
						return whole;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
