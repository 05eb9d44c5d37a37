namespace LanvoRix
{
	/// <summary>
	/// The one instance of a plain class, made on first use.
	/// </summary>
	public static class Singleton<T> where T : class, new()
	{
		static T _instance;

		public static T Instance
		{
			get { return _instance ?? (_instance = new T()); }
		}
	}
}
