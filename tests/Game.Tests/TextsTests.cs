using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;
using PELNEZAEnums;
using PELNEZAFestivalSystem;
using Xunit;

/// <summary>
/// Every key that the game shows has its English string, with the placeholders that its callers
/// fill. The keys are read when the test runs: the Localization.Key calls of src/ (a literal, or a
/// prefix whose endings Prefixes lists), the shipped data (src/'s JSON files: Balance.json,
/// Quests.json) and the game scene, so the keys of code and data added later are checked too.
/// </summary>
public class TextsTests : GameTest
{
    /// <summary>
    /// A key as a caller shows it: formatted with Arguments values, each of which must show where
    /// AllShown (a singular title may leave out its number).
    /// </summary>
    private class Use
    {
        public string Key, Where;
        public int Arguments;
        public bool AllShown = true;
    }

    private class Call
    {
        public string Name;
        public int Start, Commas;
        public List<Use> FirstArgumentKeys = new List<Use>();
    }

    // The game's currencies (LanvoRix.Currencies).
    private static readonly string[] GameCurrencies = { "Cash", "Gold", "XP" };

    // The keys that code builds from a prefix: the endings that the game gives each.
    private static readonly Dictionary<string, IEnumerable<string>> Prefixes = new Dictionary<string, IEnumerable<string>>
    {
        { "advice_", Enum.GetNames(typeof(AdviceType)).Select(n => n.ToLower()) },
        { "property_", Enum.GetNames(typeof(BuildingProperty)).Select(n => n.ToLower()) },
        { "currency_", GameCurrencies.Select(n => n.ToLower()) },
        { "island.", Enum.GetNames(typeof(Island)).Where(n => n != nameof(Island.None)) },
        { "shop_", new[] { "gold", "cash", "cranes" } },
    };

    [Fact]
    public void EveryKeyTheGameShowsHasItsEnglishString()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        var problems = new List<string>();
        var uses = ScanCode(root, problems).ToList();

        // Keys that code names in other ways than Key("...").
        uses.AddRange(Enum.GetNames(typeof(SurfaceType)).Where(n => n != nameof(SurfaceType.NoBuildLand))
            .Select(n => new Use { Key = "surfacetype_" + n.ToLower(), Where = "BuildingPopupState, the surface to build on" }));
        uses.AddRange(GameCurrencies.Select(n => new Use { Key = n, Where = "ReceiveRewardPopupRequest, a reward" }));
        uses.AddRange(Enum.GetValues(typeof(FestivalCurrencyType)).Cast<FestivalCurrencyType>()
            .Select(t => new Use { Key = t.ToLocalizationKey(), Where = "FestivalCurrencyType.ToLocalizationKey" }));
        uses.AddRange(new[] { "days", "hours", "minutes", "seconds" }.Select(unit => new Use { Key = "time." + unit, Where = "Localization.TimeSpan", Arguments = 1 }));
        uses.AddRange(Enum.GetNames(typeof(FestivalCharacterType)).Select(n => new Use { Key = n, Where = "FestivalCharacter.CharacterName" }));

        // The shipped data.
        foreach (var data in SourceFiles(root, "*.json"))
            uses.AddRange(DataKeys(JsonDocument.Parse(File.ReadAllText(Path.Combine(root, data))).RootElement, data));

        // The game scene: the buildings' names and the achievements' titles.
        GameScene.Build();
        uses.AddRange(CityIsland.Current.GetComponent<Builder>().prefabs.Select(p => p.GetComponent<Building>()).Where(b => b != null)
            .Select(b => new Use { Key = b.stringReference, Where = "GameScene, the building " + b.name }));
        foreach (var achievement in UnityEngine.Object.FindObjectOfType<PELNEZAAchievementManager>().Achievements)
        {
            uses.Add(new Use { Key = achievement.TitleSingular, Where = "GameScene, achievement " + achievement.Key, Arguments = 1, AllShown = false });
            uses.Add(new Use { Key = achievement.TitlePlural, Where = "GameScene, achievement " + achievement.Key, Arguments = 1 });
        }

        var english = Localization.Cultures.Single(c => c.Names.Contains("en")).Strings;
        foreach (var use in uses)
        {
            string text;
            if (!english.TryGetValue(use.Key, out text))
            {
                problems.Add(string.Format("missing: {0}  ({1}, {2} argument(s))", use.Key, use.Where, use.Arguments));
                continue;
            }
            var shown = Regex.Matches(text.Replace("{{", ""), @"\{(\d+)[^}]*\}").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            if (shown.Any(i => i >= use.Arguments) || use.AllShown && Enumerable.Range(0, use.Arguments).Any(i => !shown.Contains(i)))
                problems.Add(string.Format("placeholders: {0}={1}  ({2} fills {3})", use.Key, text, use.Where, use.Arguments));
        }
        Assert.True(problems.Count == 0, "en.txt lacks these keys or their placeholders:\n" + string.Join("\n", problems.Distinct()));

        // Dutch is partial: a key it lacks shows in English.
        Localization.SetCulture("nl");
        Assert.Equal(english["not_enough_money"], Localization.Key("not_enough_money").Translate());
    }

    /// <summary>
    /// The keys of Key("...") calls in src/ (or Key(name) of a constant or property that gives a
    /// literal, or Key(Name()) and Key(Name[i]) of a method or property of any file that returns
    /// literals), each with the number of arguments that the Format call around it passes (none
    /// where it is not Format's first argument).
    /// </summary>
    private static IEnumerable<Use> ScanCode(string root, List<string> problems)
    {
        var texts = SourceFiles(root, "*.cs").ToDictionary(path => path, path => File.ReadAllText(Path.Combine(root, path)));
        foreach (var (path, text) in texts)
        {
            var calls = new Stack<Call>();
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                var next = i + 1 < text.Length ? text[i + 1] : '\0';
                if (c == '/' && next == '/')
                    i = text.IndexOf('\n', i) < 0 ? text.Length : text.IndexOf('\n', i);
                else if (c == '/' && next == '*')
                    i = text.IndexOf("*/", i + 2) + 1;
                else if (c == '"' || c == '\'')
                    i = EndOfLiteral(text, i);
                else if (c == '(' || c == '[' || c == '{')
                    calls.Push(new Call { Name = c == '(' ? NameBefore(text, i) : c.ToString(), Start = i + 1 });
                else if (c == ',' && calls.Count > 0)
                    calls.Peek().Commas++;
                else if ((c == ')' || c == ']' || c == '}') && calls.Count > 0)
                {
                    var call = calls.Pop();
                    var outer = calls.Count > 0 ? calls.Peek() : null;
                    var argument = call.Name == "Key" ? text.Substring(call.Start, i - call.Start).Trim() : "";
                    // A key named by a constant or a property of the same file that returns a literal.
                    var named = Regex.IsMatch(argument, @"^\w+$") ? Regex.Match(text, @"string\s+" + argument + @"\s*(=>|=|\{\s*get\s*\{\s*return)\s*(""[^""]*"")") : Match.Empty;
                    var literal = Regex.Match(named.Success ? named.Groups[2].Value : argument, @"^""([^""]*)""\s*(\.ToLower\(\))?\s*(\+)?");
                    var member = Regex.Match(argument, @"^(\w+)(\(\)|\[\d+\])$");
                    if (literal.Success || member.Success)
                    {
                        var where = path + ":" + (text.Take(i).Count(ch => ch == '\n') + 1);
                        var key = !literal.Success ? "" : literal.Groups[2].Success ? literal.Groups[1].Value.ToLower() : literal.Groups[1].Value;
                        IEnumerable<string> endings = new[] { "" };
                        if (literal.Groups[3].Success && !Prefixes.TryGetValue(key, out endings))
                        {
                            problems.Add(string.Format("key built from the prefix \"{0}\" at {1}: list its endings in TextsTests.Prefixes", key, where));
                            endings = new string[0];
                        }
                        var keyUses = (literal.Success ? endings.Select(e => key + e) : MemberLiterals(texts.Values, member.Groups[1].Value))
                            .Select(k => new Use { Key = k, Where = where }).ToList();
                        if (outer != null && outer.Name == "Format" && outer.Commas == 0)
                            outer.FirstArgumentKeys.AddRange(keyUses);
                        else
                            foreach (var use in keyUses)
                                yield return use;
                    }
                    if (call.Name == "Format")
                        foreach (var use in call.FirstArgumentKeys)
                        {
                            use.Arguments = call.Commas;
                            yield return use;
                        }
                }
            }
        }
    }

    /// <summary>
    /// The literals in the bodies of the string or string[] members of that name.
    /// </summary>
    private static IEnumerable<string> MemberLiterals(IEnumerable<string> texts, string name)
    {
        foreach (var text in texts)
            foreach (Match declaration in Regex.Matches(text, @"\bstring(\[\])?\s+" + name + @"\b[^;{=]*(\{|=>)"))
            {
                int start = declaration.Index + declaration.Length, end = start;
                if (declaration.Groups[2].Value == "=>")
                    end = text.IndexOf(';', start);
                else
                    for (int depth = 1; depth > 0; end++)
                        depth += text[end] == '{' ? 1 : text[end] == '}' ? -1 : 0;
                foreach (Match literal in Regex.Matches(text.Substring(start, end - start), @"""([^""]*)"""))
                    yield return literal.Groups[1].Value;
            }
    }

    /// <summary>
    /// The files of src/ (not its build output), as paths from the root.
    /// </summary>
    private static IEnumerable<string> SourceFiles(string root, string pattern)
    {
        return Directory.EnumerateFiles(Path.Combine(root, "src"), pattern, SearchOption.AllDirectories).Select(f => Path.GetRelativePath(root, f))
            .Where(path => !path.Split(Path.DirectorySeparatorChar).Any(part => part == "obj" || part == "bin"));
    }

    private static string NameBefore(string text, int i)
    {
        while (i > 0 && char.IsWhiteSpace(text[i - 1]))
            i--;
        var end = i;
        while (i > 0 && (char.IsLetterOrDigit(text[i - 1]) || text[i - 1] == '_'))
            i--;
        return text.Substring(i, end - i);
    }

    private static int EndOfLiteral(string text, int i)
    {
        var verbatim = i > 0 && (text[i - 1] == '@' || i > 1 && text[i - 2] == '@' && text[i - 1] == '$');
        for (int j = i + 1; j < text.Length; j++)
        {
            if (text[j] == '\\' && !verbatim)
                j++;
            else if (text[j] == text[i] && verbatim && j + 1 < text.Length && text[j + 1] == text[i])
                j++;
            else if (text[j] == text[i])
                return j;
        }
        return text.Length;
    }

    /// <summary>
    /// The keys in a data file: festival names and messages (with their parameters as arguments),
    /// hint balloons, quest titles.
    /// </summary>
    private static IEnumerable<Use> DataKeys(JsonElement element, string file)
    {
        if (element.ValueKind == JsonValueKind.Array)
            return element.EnumerateArray().SelectMany(e => DataKeys(e, file));
        if (element.ValueKind != JsonValueKind.Object)
            return new Use[0];
        var uses = new List<Use>();
        JsonElement value, parameters;
        foreach (var name in new[] { "stringReference", "title", "titleSingular", "titlePlural" })
            if (element.TryGetProperty(name, out value))
                uses.Add(new Use
                {
                    Key = value.GetString(), Where = file + " " + name,
                    Arguments = name.StartsWith("title") ? 1 : element.TryGetProperty("parameters", out parameters) ? parameters.GetArrayLength() : 0,
                    AllShown = name != "titleSingular"
                });
        foreach (var name in new[] { "parameters", "balloonHintLocalizationKeys" })
            if (element.TryGetProperty(name, out value))
                uses.AddRange(value.EnumerateArray().Select(v => new Use { Key = v.GetString(), Where = file + " " + name }));
        return uses.Concat(element.EnumerateObject().SelectMany(p => DataKeys(p.Value, file)));
    }
}
