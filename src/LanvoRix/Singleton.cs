namespace LanvoRix
{
	/// <summary>
	/// The one instance of a plain class, made on first use. A class may also derive from it to
	/// reach its instance by its own name.
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		static T _instance;

		public static T Instance
		{
			get { return _instance ?? (_instance = new T()); }
		}

		public static bool IsAvailable
		{
			get { return _instance != null; }
		}
	}
}
