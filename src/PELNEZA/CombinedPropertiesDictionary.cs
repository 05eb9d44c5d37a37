using System.Collections.Generic;
using System.IO;

namespace PELNEZA
{
    /// <summary>
    /// The game's balance values: named entries, each a dictionary of keys holding plain values or
    /// the names of other entries. The shipped balance data (Balance/Balance.json) is embedded in
    /// the game.
    /// </summary>
    public class CombinedPropertiesDictionary
    {
        private readonly Dictionary<string, object> _entries;

        public CombinedPropertiesDictionary(Dictionary<string, object> entries)
        {
            _entries = entries;
        }

        public static CombinedPropertiesDictionary Shipped
        {
            get
            {
                using (var reader = new StreamReader(typeof(CombinedPropertiesDictionary).Assembly.GetManifestResourceStream("Balance.json")))
                    return new CombinedPropertiesDictionary((Dictionary<string, object>)MiniJSON.Json.Deserialize(reader.ReadToEnd()));
            }
        }

        /// <summary>
        /// The entry named baseKey; null when there is none.
        /// </summary>
        public Dictionary<string, object> GetEntry(string baseKey)
        {
            object entry;
            return _entries.TryGetValue(baseKey, out entry) ? entry as Dictionary<string, object> : null;
        }
    }
}
