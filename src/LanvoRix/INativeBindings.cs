namespace LanvoRix
{
	/// <summary>
	/// The platform's native side, as far as the game calls it.
	/// </summary>
	public interface INativeBindings
	{
		/// <summary>
		/// Opens the store page of the app, where the player can rate it.
		/// </summary>
		void OpenStorePage(string appID);

		void ShowSpinner();

		void HideSpinner();
	}
}
