using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using PELNEZA;
using UnityEngine;

/// <summary>
/// Builds balance entries into their classes: an entry becomes the class whose BalancePropertyClass
/// key matches its "type". Each entry is built once, so entries named in several places are one
/// object.
/// </summary>
public class Properties
{
    private const string TypeKey = "type";

    private static readonly Dictionary<string, Type> Classes = typeof(Properties).Assembly.GetTypes()
        .Where(t => t.IsDefined(typeof(BalancePropertyClassAttribute), false))
        .ToDictionary(t => ((BalancePropertyClassAttribute)t.GetCustomAttributes(typeof(BalancePropertyClassAttribute), false)[0]).Key);

    private readonly CombinedPropertiesDictionary _propsDict;
    private readonly Dictionary<string, BaseProperties> _built = new Dictionary<string, BaseProperties>();

    public Properties(CombinedPropertiesDictionary propsDict)
    {
        _propsDict = propsDict;
    }

    /// <summary>
    /// The entry named baseKey as a T; null (with an error logged) when it is missing or of
    /// another class.
    /// </summary>
    public T GetProperties<T>(string baseKey) where T : BaseProperties
    {
        BaseProperties built;
        if (!_built.TryGetValue(baseKey, out built))
        {
            var entry = _propsDict.GetEntry(baseKey);
            Type type;
            if (entry == null || !Classes.TryGetValue(entry.GetString(TypeKey, string.Empty), out type) || type.IsAbstract)
            {
                Debug.LogErrorFormat("Balance entry '{0}' is missing or has no class.", baseKey);
                return null;
            }

            var withProperties = type.GetConstructor(new[] { typeof(Properties), typeof(CombinedPropertiesDictionary), typeof(string) });
            built = (BaseProperties)(withProperties != null
                ? withProperties.Invoke(new object[] { this, _propsDict, baseKey })
                : Activator.CreateInstance(type, _propsDict, baseKey));
            _built[baseKey] = built;
        }

        var properties = built as T;
        if (properties == null)
            Debug.LogErrorFormat("Balance entry '{0}' is a {1}, not a {2}.", baseKey, built.GetType().Name, typeof(T).Name);
        return properties;
    }
}
