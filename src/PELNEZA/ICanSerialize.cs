/*
 * Types that save their state into a StorageDictionary.
 */
namespace PELNEZA
{
	public interface ICanSerialize
	{
		StorageDictionary Serialize();
	}
}
