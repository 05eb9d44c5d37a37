namespace IXBERO.Core
{
	using UnityEngine;

	/// <summary>
	/// The one live component of type T. <see cref="Instance"/> finds it in the scene or, when the
	/// scene has none, creates it on a GameObject of its own.
	/// </summary>
	public abstract class SingletonMonobehaviour<T> : MonoBehaviour where T : SingletonMonobehaviour<T>
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}

				return _instance;
			}
		}

		public static bool IsAvailable
		{
			get { return InstanceIfAvailable != null; }
		}

		/// <summary>
		/// The instance when one exists, else null; it never creates one.
		/// </summary>
		public static T InstanceIfAvailable
		{
			get
			{
				if (_instance == null)
					_instance = FindObjectOfType<T>();
				return _instance;
			}
		}

		/// <summary>
		/// Whether Awake found this component the instance (false for a second copy).
		/// </summary>
		protected bool _isValidNewInstance;

		protected virtual void Awake()
		{
			if (_instance == null)
				_instance = (T)this;
			_isValidNewInstance = _instance == this;
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}
	}
}
