using System;

namespace PELNEZA
{
    /// <summary>
    /// The clock the game reads for dates. Clock is the system's unless something (a test) sets a
    /// made one.
    /// </summary>
    public static class DateTimeWrapper
    {
        public static Func<DateTime> Clock = () => DateTime.UtcNow;

        public static DateTime UtcNow
        {
            get { return Clock(); }
        }

        public static DateTime Now
        {
            get { return UtcNow.ToLocalTime(); }
        }
    }
}
