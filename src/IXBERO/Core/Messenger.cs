/*
 * Routes each message by its compile-time type to the listeners registered for exactly that type,
 * keeping one multicast delegate per type.
 */
namespace IXBERO.Core
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Hands each message to the listeners of its type.
	/// </summary>
	public class Messenger
	{
		readonly Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();

		public void AddListener<T>(Action<T> listener)
		{
			Delegate listeners;
			_listeners.TryGetValue(typeof(T), out listeners);
			// Delegate.Combine with a null start gives the listener itself; adding the same
			// listener twice makes it run twice.
			_listeners[typeof(T)] = Delegate.Combine(listeners, listener);
		}

		public void RemoveListener<T>(Action<T> listener)
		{
			Delegate listeners;
			// Removing the last listener stores null, which Invoke checks for.
			if (_listeners.TryGetValue(typeof(T), out listeners))
				_listeners[typeof(T)] = Delegate.Remove(listeners, listener);
		}

		public void Invoke<T>(T message)
		{
			Delegate listeners;
			// The lookup uses T, so a message passed as a base type reaches only the listeners of
			// that base type; a listener that throws stops the ones after it.
			if (_listeners.TryGetValue(typeof(T), out listeners) && listeners != null)
				((Action<T>)listeners)(message);
		}
	}
}
