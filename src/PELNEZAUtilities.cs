/*
 * Small predicates: one checks whether a count is exactly one, for singular wording, and two check
 * whether a Currencies holds a Cash or Gold value above zero, so zero or a negative value counts
 * as none.
 */
using LanvoRix;

public static class PELNEZAUtilities
{
    public static bool IsSingular(int amount)
    {
        return amount == 1;
    }

    public static bool HasCash(Currencies currencies)
    {
        return currencies.GetValue("Cash") > 0;
    }

    public static bool HasGold(Currencies currencies)
    {
        return currencies.GetValue("Gold") > 0;
    }
}
