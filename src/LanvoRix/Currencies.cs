/*
 * Keeps an amount per currency name in a private dictionary and reads an absent name as zero. The
 * + and * operators build new instances, so neither operand is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanvoRix
{
    /// <summary>
    /// Amounts of the game's currencies by name ("Cash", "Gold", "XP"); a currency that is absent
    /// counts as zero.
    /// </summary>
    [Serializable]
    public class Currencies
    {
        private readonly Dictionary<string, decimal> _values = new Dictionary<string, decimal>();

        public static Currencies Zero
        {
            get { return new Currencies(); }
        }

        public Currencies()
        {
        }

        public Currencies(string currency, decimal value)
        {
            _values[currency] = value;
        }

        public IEnumerable<string> Names
        {
            get { return _values.Keys; }
        }

        public decimal GetValue(string currency)
        {
            decimal value;
            // A missing name reads as 0m. The + operator relies on this when a name first enters
            // the sum.
            return _values.TryGetValue(currency, out value) ? value : 0m;
        }

        public bool IsEmpty()
        {
            // Returns true both when there are no entries and when every entry is zero, as with
            // {Cash 0, Gold 0}.
            return _values.Values.All(v => v == 0m);
        }

        public static Currencies operator +(Currencies a, Currencies b)
        {
            var sum = new Currencies();
            // Null operands are skipped, so a + null gives a copy of a. For example, {Cash 5} +
            // {Cash 2, Gold 1} gives {Cash 7, Gold 1}.
            foreach (var c in new[] { a, b }.Where(c => c != null))
                foreach (var pair in c._values)
                    sum._values[pair.Key] = sum.GetValue(pair.Key) + pair.Value;
            return sum;
        }

        public static Currencies operator *(Currencies a, decimal factor)
        {
            var product = new Currencies();
            // Only names already present are scaled; for example, {Cash 5} * 2 gives {Cash 10}.
            foreach (var pair in a._values)
                product._values[pair.Key] = pair.Value * factor;
            return product;
        }

        public override string ToString()
        {
            // Lists every entry, zero amounts included, for example "Cash 5, Gold 0".
            return string.Join(", ", _values.Select(p => p.Key + " " + p.Value));
        }
    }
}
