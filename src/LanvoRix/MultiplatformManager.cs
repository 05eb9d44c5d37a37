namespace LanvoRix
{
	/// <summary>
	/// The platform's services as the game reaches them: its native bindings.
	/// </summary>
	public class MultiplatformManager : Singleton<MultiplatformManager>
	{
		readonly INativeBindings _nativeBindings = new global::NativeBindings();

		public INativeBindings NativeBindings
		{
			get { return _nativeBindings; }
		}
	}
}
