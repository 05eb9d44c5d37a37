namespace LanvoRix
{
	/// <summary>
	/// The one instance of a plain class, made on first use. A class may derive from it to be
	/// reached as T.Instance.
	/// </summary>
	public abstract class Singleton<T> where T : class, new()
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
