/*
 * Setup stage of an ad provider: None, Initializing, Initialized.
 */
namespace PELNEZA
{
	public enum AdProviderState
	{
		None,
		Initializing,
		Initialized
	}
}
