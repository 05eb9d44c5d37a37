/*
 * Outcome of a store purchase; Succeeded has value 3, not 0.
 */
namespace CI.WSANative.IAPStore
{
	public enum WSAPurchaseResultStatus
	{
		AlreadyPurchased,
		NotFulfilled,
		NotPurchased,
		Succeeded
	}
}
