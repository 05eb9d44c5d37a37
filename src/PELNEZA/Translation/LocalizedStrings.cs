namespace PELNEZA.Translation
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	public static partial class Localization
	{
		/// <summary>
		/// A string translated again on each call, so it follows the current culture.
		/// </summary>
		class LocalizedString : ILocalizedString
		{
			readonly Func<string> _translate;

			public LocalizedString(Func<string> translate)
			{
				_translate = translate;
			}

			public string Translate()
			{
				return _translate();
			}

			public override string ToString()
			{
				return Translate();
			}
		}

		public static readonly ILocalizedString EmptyLocalizedString = Literal(string.Empty);

		public static readonly ILocalizedString LiteralNewLineString = Literal("\n");

		public static readonly ILocalizedString LiteralDoubleNewLineString = Literal("\n\n");

		/// <summary>
		/// The formats of the current culture, or the invariant ones where the system knows none.
		/// </summary>
		static CultureInfo FormatCulture
		{
			get
			{
				try
				{
					return CultureInfo.GetCultureInfo(CurrentCulture == null ? "en" : CurrentCulture.Names[0]);
				}
				catch (CultureNotFoundException)
				{
					return CultureInfo.InvariantCulture;
				}
			}
		}

		/// <summary>
		/// The text of key in the current culture; the first culture's text where the current one
		/// lacks it, else the key itself.
		/// </summary>
		public static ILocalizedString Key(string key)
		{
			return new LocalizedString(() =>
			{
				string text;
				if (CurrentCulture != null && CurrentCulture.Strings.TryGetValue(key, out text))
					return text;
				return Cultures.Length > 0 && Cultures[0].Strings.TryGetValue(key, out text) ? text : key;
			});
		}

		public static ILocalizedString Literal(string text)
		{
			return new LocalizedString(() => text);
		}

		/// <summary>
		/// The texts one to a line.
		/// </summary>
		public static ILocalizedString Lines(IEnumerable<ILocalizedString> lines)
		{
			return Concat(lines.SelectMany((line, i) => i == 0 ? new[] { line } : new[] { LiteralNewLineString, line }).ToArray());
		}

		public static ILocalizedString Format(ILocalizedString format, params ILocalizedString[] args)
		{
			return new LocalizedString(() => string.Format(FormatCulture, format.Translate(), args.Select(a => (object)a.Translate()).ToArray()));
		}

		public static ILocalizedString Format(string format, params ILocalizedString[] args)
		{
			return Format(Literal(format), args);
		}

		public static ILocalizedString Concat(params ILocalizedString[] parts)
		{
			return new LocalizedString(() => string.Concat(parts.Select(p => p.Translate())));
		}

		public static ILocalizedString Integer(decimal value)
		{
			return new LocalizedString(() => Math.Round(value).ToString("N0", FormatCulture));
		}

		/// <summary>
		/// The fraction as a percentage: 0.75 gives "75%".
		/// </summary>
		public static ILocalizedString Percentage(float fraction, int decimals)
		{
			return new LocalizedString(() => fraction.ToString("P" + decimals, FormatCulture));
		}

		public static ILocalizedString Float(double value, int decimals, bool keepTrailingZeros = true)
		{
			var format = keepTrailingZeros ? "N" + decimals : "#,0." + new string('#', decimals);
			return new LocalizedString(() => value.ToString(format, FormatCulture));
		}

		/// <summary>
		/// Days, hours, minutes and seconds, leaving out the leading parts that are zero; with
		/// showSeconds false the seconds are left out once the span is a minute or longer.
		/// </summary>
		public static ILocalizedString TimeSpan(TimeSpan span, bool showSeconds = true)
		{
			return TimeSpan(span, showSeconds, false);
		}

		/// <summary>
		/// As TimeSpan, with the leading parts shown even when they are zero.
		/// </summary>
		public static ILocalizedString FullTimeSpan(TimeSpan span, bool showSeconds)
		{
			return TimeSpan(span, showSeconds, true);
		}

		static ILocalizedString TimeSpan(TimeSpan span, bool showSeconds, bool full)
		{
			return new LocalizedString(() =>
			{
				if (span < System.TimeSpan.Zero)
					span = System.TimeSpan.Zero;
				var parts = new[]
				{
					Tuple.Create(span.Days, "time.days"), Tuple.Create(span.Hours, "time.hours"),
					Tuple.Create(span.Minutes, "time.minutes"), Tuple.Create(span.Seconds, "time.seconds")
				};
				var shown = parts.SkipWhile((p, i) => !full && p.Item1 == 0 && i < parts.Length - 1).ToList();
				if (!showSeconds && shown.Count > 1)
					shown.RemoveAt(shown.Count - 1);
				return string.Join(" ", shown.Select(p => string.Format(FormatCulture, Key(p.Item2).Translate(), p.Item1)));
			});
		}

		/// <summary>
		/// The largest two parts of the span: "2d 5h", "5h 3m", "3m 20s".
		/// </summary>
		public static ILocalizedString ShortTimeSpan(TimeSpan span)
		{
			return new LocalizedString(() => string.Join(" ", TimeSpan(span, true).Translate().Split(' ').Take(2)));
		}

		public static bool IsNullOrEmpty(ILocalizedString localizedString)
		{
			return localizedString == null || string.IsNullOrEmpty(localizedString.Translate());
		}
	}
}
