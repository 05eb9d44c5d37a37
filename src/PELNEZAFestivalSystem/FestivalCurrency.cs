using System;
using System.Collections.Generic;
using System.Linq;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// An amount of one festival currency. Name is the currency's name in the balance data, which
    /// sprites, sounds and stock items are keyed by.
    /// </summary>
    public class FestivalCurrency
    {
        private static readonly Dictionary<FestivalCurrencyType, string> Names = new Dictionary<FestivalCurrencyType, string>
        {
            { FestivalCurrencyType.Crate, "takeawayBox" },
            { FestivalCurrencyType.Citizen, "citizen" },
            { FestivalCurrencyType.Battery, "energy" },
            { FestivalCurrencyType.Token, "token" },
        };

        public FestivalCurrency(FestivalCurrencyType festivalCurrencyType, long amount)
        {
            FestivalCurrencyType = festivalCurrencyType;
            Amount = amount;
        }

        public FestivalCurrencyType FestivalCurrencyType { get; private set; }

        public long Amount { get; private set; }

        public string Name
        {
            get { return Names[FestivalCurrencyType]; }
        }

        public static FestivalCurrency Parse(string name, long amount)
        {
            return new FestivalCurrency(Names.First(pair => pair.Value == name).Key, amount);
        }

        public bool IsMatchingName(FestivalCurrencyType festivalCurrencyType)
        {
            return Name == Names[festivalCurrencyType];
        }

        /// <summary>
        /// A new amount, rounded to whole units; the factor leaves this one as it is.
        /// </summary>
        public static FestivalCurrency operator *(FestivalCurrency currency, float factor)
        {
            return new FestivalCurrency(currency.FestivalCurrencyType, (long)Math.Round(currency.Amount * (double)factor));
        }

        public override string ToString()
        {
            return Amount + " " + Name;
        }
    }
}
