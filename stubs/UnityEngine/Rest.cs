// Engine stand-in pieces for the text styles and the Android notifier.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class ColorUtility
    {
        /// <summary>"#RRGGBB" or "#RRGGBBAA"; false for anything else.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.black;
            uint value;
            if (htmlString == null || !htmlString.StartsWith("#") || (htmlString.Length != 7 && htmlString.Length != 9)
                || !uint.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return false;
            if (htmlString.Length == 7) value = value << 8 | 0xff;
            color = new Color((value >> 24) / 255f, (value >> 16 & 0xff) / 255f, (value >> 8 & 0xff) / 255f, (value & 0xff) / 255f);
            return true;
        }
    }

    /// <summary>
    /// A Java class of a plug-in. There is no Java here: the class is the plug-in's stand-in, the
    /// type of the same full name among the loaded assemblies; without one, the call fails as it
    /// would off Android.
    /// </summary>
    public class AndroidJavaClass : IDisposable
    {
        readonly Type _class;

        public AndroidJavaClass(string className)
        {
            _class = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (_class == null) throw new Exception("Java class " + className + " not found");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            _class.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length).Invoke(null, args);
        }

        public void Dispose()
        {
        }
    }
}
