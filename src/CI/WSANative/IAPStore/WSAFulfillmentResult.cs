/*
 * Outcome of fulfilling a store purchase; Succeeded is last, value 4.
 */
namespace CI.WSANative.IAPStore
{
	public enum WSAFulfillmentResult
	{
		NothingToFulfill,
		PurchasePending,
		PurchaseReverted,
		ServerError,
		Succeeded
	}
}
