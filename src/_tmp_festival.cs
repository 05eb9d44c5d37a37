// TEMPORARY (not to be committed): stands for the festival system until its branch is merged.
namespace PELNEZAFestivalSystem
{
    public class FestivalCommercialConversion { public P Props; public class P { public string BuildingName; public C WalletCurrency; } public class C { public long Amount; } }
    public static class TmpExt { public static T GetFirstActivity<T>(this FestivalSystemManager m, System.Predicate<T> p) where T : class => null; }
}
