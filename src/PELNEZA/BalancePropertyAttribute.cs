using System;

namespace PELNEZA
{
    /// <summary>
    /// Names the balance key a property is read from, whether the key must be there and, where the
    /// data holds another type than the property (an enum written as a string), that type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BalancePropertyAttribute : Attribute
    {
        public BalancePropertyAttribute(string key)
        {
            Key = key;
            RequiredKey = true;
        }

        public string Key { get; private set; }

        public bool RequiredKey { get; set; }

        public Type ParseType { get; set; }
    }
}
