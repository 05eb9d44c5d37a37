/*
 * Store status codes; None is 0, the default value.
 */
namespace PELNEZA
{
	public enum IAPStoreError
	{
		None,
		ProductsNotLoaded,
		StoreInitializing,
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
		StoreInitializeFailed
	}
}
