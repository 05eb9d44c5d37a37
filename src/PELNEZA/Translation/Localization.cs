namespace PELNEZA.Translation
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;

	/// <summary>
	/// Turns keys into the text of the current culture. Each culture's strings ship as a plain
	/// table (Strings/&lt;name&gt;.txt, one key=value a line).
	/// </summary>
	public static partial class Localization
	{
		public class Culture
		{
			public Culture(string[] names, Dictionary<string, string> strings)
			{
				Names = names;
				Strings = strings;
			}

			public string[] Names { get; private set; }

			public Dictionary<string, string> Strings { get; private set; }

			public override string ToString()
			{
				return Names[0];
			}
		}

		public static readonly Culture[] Cultures = LoadCultures();

		public static Culture CurrentCulture { get; private set; }

		public delegate void CultureChangedEventHandler(Culture culture);

		public static event CultureChangedEventHandler CultureChangedEvent;

		/// <summary>
		/// Makes the culture with the given name current; false when no culture has that name.
		/// </summary>
		public static bool SetCulture(string identifier)
		{
			var culture = Cultures.FirstOrDefault(c => c.Names.Contains(identifier));
			if (culture == null)
				return false;

			CurrentCulture = culture;
			if (CultureChangedEvent != null)
				CultureChangedEvent(culture);
			return true;
		}

		static Culture[] LoadCultures()
		{
			const string prefix = "Translation.";
			var assembly = typeof(Localization).Assembly;
			var cultures = new List<Culture>();
			foreach (var resource in assembly.GetManifestResourceNames().Where(n => n.StartsWith(prefix)).OrderBy(n => n))
			{
				var strings = new Dictionary<string, string>();
				using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						var separator = line.IndexOf('=');
						if (separator > 0)
							strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
					}
				}

				var name = Path.GetFileNameWithoutExtension(resource.Substring(prefix.Length));
				cultures.Add(new Culture(new[] { name }, strings));
			}

			return cultures.ToArray();
		}
	}
}
