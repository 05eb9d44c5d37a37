namespace IXBERO.Core
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Holds one service object for each type it was registered under. Registering again under the
	/// same type replaces the earlier object.
	/// </summary>
	public static class ServiceLocator
	{
		static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

		public static bool WasRegistered<T>()
		{
			return _services.ContainsKey(typeof(T));
		}

		public static void RegisterServiceObject<T>(T service)
		{
			_services[typeof(T)] = service;
		}

		/// <summary>
		/// The object registered under T, or default when none is.
		/// </summary>
		public static T Find<T>()
		{
			object service;
			return _services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
		}
	}
}
