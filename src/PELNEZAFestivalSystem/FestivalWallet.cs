using System;
using System.Linq;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The festival currencies the player holds. The soft cap limits what each currency it names
    /// can grow to (gold can raise it to the hard cap); a currency it does not name has no limit.
    /// </summary>
    public class FestivalWallet : ICanSerialize
    {
        private const string BalanceKey = "Balance";
        private const string SoftCapKey = "SoftCap";
        private const string HardCapKey = "HardCap";

        public delegate void BalanceChangedEventHandler(FestivalCurrencies oldBalance, FestivalCurrencies newBalance, object earnSource);

        public event BalanceChangedEventHandler BalanceChangedEvent;

        public FestivalWallet(FestivalCurrencies initialBalance)
        {
            Balance = initialBalance;
            SoftCap = new FestivalCurrencies();
            HardCap = new FestivalCurrencies();
        }

        public FestivalWallet(StorageDictionary storage)
        {
            Balance = FestivalCurrencies.FromDictionary(storage.GetStorageDict(BalanceKey).Dictionary);
            SoftCap = FestivalCurrencies.FromDictionary(storage.GetStorageDict(SoftCapKey).Dictionary);
            HardCap = FestivalCurrencies.FromDictionary(storage.GetStorageDict(HardCapKey).Dictionary);
        }

        public FestivalCurrencies Balance { get; private set; }

        public FestivalCurrencies SoftCap { get; private set; }

        public FestivalCurrencies HardCap { get; private set; }

        public long GetValue(FestivalCurrencyType festivalCurrencyType)
        {
            return Balance.GetValue(festivalCurrencyType);
        }

        /// <summary>
        /// A phase's caps replace the ones it names; what the wallet holds above a new cap stays.
        /// </summary>
        public void SetCaps(FestivalCurrencies softCap, FestivalCurrencies hardCap)
        {
            SoftCap = softCap ?? SoftCap;
            HardCap = hardCap ?? HardCap;
        }

        public void IncreaseToHardCap(FestivalCurrencyType festivalCurrencyType)
        {
            SoftCap += new FestivalCurrency(festivalCurrencyType, HardCap.GetValue(festivalCurrencyType) - SoftCap.GetValue(festivalCurrencyType));
        }

        /// <summary>
        /// Adds what fits under the cap and returns the rest (an amount of 0 when all fitted).
        /// </summary>
        public FestivalCurrency Earn(FestivalCurrency currency, object earnSource)
        {
            var type = currency.FestivalCurrencyType;
            return new FestivalCurrency(type, Earn(new FestivalCurrencies() + currency, earnSource).GetValue(type));
        }

        /// <summary>
        /// Adds what fits under the caps and returns what did not fit; empty when all fitted.
        /// </summary>
        public FestivalCurrencies Earn(FestivalCurrencies currencies, object earnSource)
        {
            FestivalCurrencies fitting = null, leftOver = new FestivalCurrencies();
            for (int i = 0; i < currencies.KeyCount; i++)
            {
                var currency = currencies.GetCurrency(i);
                var type = currency.FestivalCurrencyType;
                var room = SoftCap.Contains(type) ? Math.Max(0L, SoftCap.GetValue(type) - Balance.GetValue(type)) : long.MaxValue;
                var fits = Math.Min(currency.Amount, room);
                fitting += new FestivalCurrency(type, fits);
                if (fits < currency.Amount)
                    leftOver += new FestivalCurrency(type, currency.Amount - fits);
            }

            ChangeBalance(fitting, 1, earnSource);
            return leftOver;
        }

        public bool CanSpend(FestivalCurrencies price)
        {
            return Enumerable.Range(0, price.KeyCount).Select(price.GetCurrency).All(c => Balance.GetValue(c.FestivalCurrencyType) >= c.Amount);
        }

        /// <summary>
        /// Takes the price when the wallet holds all of it; false, taking nothing, when it does not.
        /// </summary>
        public bool Spend(FestivalCurrencies price, object spendSource)
        {
            if (!CanSpend(price))
                return false;
            ChangeBalance(price, -1, spendSource);
            return true;
        }

        private void ChangeBalance(FestivalCurrencies change, int sign, object source)
        {
            if (change == null || change.IsEmpty())
                return;
            var oldBalance = Balance;
            for (int i = 0; i < change.KeyCount; i++)
            {
                var currency = change.GetCurrency(i);
                Balance += new FestivalCurrency(currency.FestivalCurrencyType, sign * currency.Amount);
            }

            if (BalanceChangedEvent != null)
                BalanceChangedEvent(oldBalance, Balance, source);
        }

        public StorageDictionary Serialize()
        {
            var storage = new StorageDictionary();
            storage.Set(BalanceKey, Balance.ToDictionary());
            storage.Set(SoftCapKey, SoftCap.ToDictionary());
            storage.Set(HardCapKey, HardCap.ToDictionary());
            return storage;
        }
    }
}
