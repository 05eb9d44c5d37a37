/*
 * Consumes a store product, returning a bool, and raises its consumed event.
 */
namespace PELNEZA
{
	public interface IProductConsumer
	{
		bool ConsumeProduct(TOCIStoreProduct product);
		void FireProductConsumedEvent(TOCIStoreProduct product);
	}
}
