/*
 * Holds amounts of festival currencies keyed by type and sorted by type. Because of that ordering,
 * index access through KeyCount and GetCurrency, the string form and the dictionary form all
 * follow one fixed order. Sums are built with + one currency at a time, and FromDictionary uses
 * that to rebuild a set from the name and amount pairs that ToDictionary writes.
 */
using System.Collections.Generic;
using System.Linq;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Amounts of festival currencies by type, like LanvoRix.Currencies: an absent type counts as
    /// zero. Adding gives a new set and leaves both sides as they are.
    /// </summary>
    public class FestivalCurrencies
    {
        /// <summary>
        /// Sorting by type keeps each index in GetCurrency tied to the same type in type order.
        /// </summary>
        private readonly SortedDictionary<FestivalCurrencyType, long> _values = new SortedDictionary<FestivalCurrencyType, long>();

        public FestivalCurrencies()
        {
        }

        public FestivalCurrencies(FestivalCurrencyType festivalCurrencyType, long amount)
        {
            _values[festivalCurrencyType] = amount;
        }

        public int KeyCount
        {
            get { return _values.Count; }
        }

        /// <summary>
        /// The index runs from 0 to KeyCount - 1; ElementAt walks the dictionary, so the cost grows
        /// with the index.
        /// </summary>
        public FestivalCurrency GetCurrency(int index)
        {
            var pair = _values.ElementAt(index);
            return new FestivalCurrency(pair.Key, pair.Value);
        }

        public long GetValue(FestivalCurrencyType festivalCurrencyType)
        {
            long value;
            return _values.TryGetValue(festivalCurrencyType, out value) ? value : 0L;
        }

        public bool Contains(FestivalCurrencyType festivalCurrencyType)
        {
            return _values.ContainsKey(festivalCurrencyType);
        }

        /// <summary>
        /// An empty set is also empty, and so is a set whose stored amounts are all zero; for
        /// example, {A:0, B:0} gives true.
        /// </summary>
        public bool IsEmpty()
        {
            return _values.Values.All(v => v == 0L);
        }

        /// <summary>
        /// Copies the left side and then adds, so neither operand changes. For example, {A:5} +
        /// (A,3) gives {A:8} and {A:5} + (B,2) gives {A:5, B:2}. A null set counts as empty and a
        /// null currency adds nothing.
        /// </summary>
        public static FestivalCurrencies operator +(FestivalCurrencies currencies, FestivalCurrency currency)
        {
            var sum = new FestivalCurrencies();
            if (currencies != null)
                foreach (var pair in currencies._values)
                    sum._values[pair.Key] = pair.Value;
            if (currency != null)
                sum._values[currency.FestivalCurrencyType] = sum.GetValue(currency.FestivalCurrencyType) + currency.Amount;
            return sum;
        }

        /// <summary>
        /// The amounts by name, as the save keeps them.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            return Enumerable.Range(0, KeyCount).Select(GetCurrency).ToDictionary(c => c.Name, c => (object)c.Amount);
        }

        public static FestivalCurrencies FromDictionary(Dictionary<string, object> amounts)
        {
            // Convert.ToInt64 accepts any numeric boxed value, and pairs that parse to the same
            // type add together.
            return amounts.Aggregate(new FestivalCurrencies(), (sum, pair) => sum + FestivalCurrency.Parse(pair.Key, System.Convert.ToInt64(pair.Value)));
        }

        public override string ToString()
        {
            // Joins each currency's own string form in type order.
            return string.Join(", ", Enumerable.Range(0, KeyCount).Select(GetCurrency));
        }
    }
}
