/*
 * Purchase failure reason; the default 0 is ProductNull, while Unknown is last, at 10.
 */
namespace PELNEZA
{
	public enum IAPStorePurchaseFailedError
	{
		ProductNull,
		StoreLoadingError,
		StoreNull,
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}
}
