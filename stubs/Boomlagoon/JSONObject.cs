// Stand-in of the Boomlagoon JSON library's JSONObject (not its file): of the library, the game keeps
// only JSONArray (src/IXBERO/Cloud/Boomlagoon/JSON); this is the object the game's code calls, a
// plain name-to-value map read with the MiniJSON stand-in and written as JSON text.
using System.Collections.Generic;
using System.Text.Json;

namespace IXBERO.Cloud.Boomlagoon.JSON
{
    public class JSONObject
    {
        private readonly Dictionary<string, object> _values;

        public JSONObject() : this(new Dictionary<string, object>())
        {
        }

        private JSONObject(Dictionary<string, object> values)
        {
            _values = values;
        }

        public object this[string key]
        {
            get { return _values.TryGetValue(key, out var value) ? value : null; }
            set { _values[key] = value; }
        }

        /// <summary>The object of the JSON text; null when the text is not a JSON object.</summary>
        public static JSONObject Parse(string text)
        {
            var values = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
            return values == null ? null : new JSONObject(values);
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(_values);
        }
    }
}
