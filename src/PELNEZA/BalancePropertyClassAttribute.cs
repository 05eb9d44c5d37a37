using System;

namespace PELNEZA
{
    /// <summary>
    /// Binds a balance class to the "type" key of its balance entries; Properties builds an entry
    /// as the class whose key matches.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class BalancePropertyClassAttribute : Attribute
    {
        public BalancePropertyClassAttribute(string key, bool skipNullCheck)
        {
            Key = key;
            SkipNullCheck = skipNullCheck;
        }

        public string Key { get; private set; }

        public bool SkipNullCheck { get; private set; }
    }
}
