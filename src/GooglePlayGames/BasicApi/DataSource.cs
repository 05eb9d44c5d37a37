/*
 * Fetch read policy; the default 0 is ReadCacheOrNetwork.
 */
namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}
}
