namespace LanvoRix
{
    /// <summary>
    /// formatting settings (locale, game currency precision) and readable data sizes
    /// </summary>
    public class Formatter
    {
        #region Instance
        private static Formatter instance = new Formatter();
        private Formatter() { currentLocaleIdentifier = "en-US"; DefaultGameCurrencyPrecision = 0; }
        public static Formatter Instance { get { return instance; } }

        #endregion

        private string currentLocaleIdentifier;
        public  string CurrentLocaleIdentifier { get { return currentLocaleIdentifier; } }

        //Number of numbers to show after decimal place when rendering game currency.
        //2 for USD, 0 for gold
        private int defaultGameCurrencyPrecision;
        public int DefaultGameCurrencyPrecision
        {
            get
            {
                return defaultGameCurrencyPrecision;
            }
            set
            {
                defaultGameCurrencyPrecision = value;
            }
        }


        static readonly string[] SizeSuffix = { "kb", "mb", "gb", "tb" };
        /// <summary>
        /// Size is divided by 1024 once more than the loop runs: 500000 gives "488.3kb", 1000000
        /// gives "1.0mb". Units stop at "tb", and negative sizes stay in kb.
        /// </summary>
        public static string SizeToString(long size)
        {
            int i = 0;
            // Switching past 800000 keeps shown values below about 782 of a unit. Integer division
            // drops each step's remainder.
            while (i < SizeSuffix.Length - 1 && size > 800000)
            {
                i++;
                size /= 1024;
            }

            return (size / 1024.0).ToString("n1") + SizeSuffix[i];
        }
    }

}
