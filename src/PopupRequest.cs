/*
 * Names the popup state type to open, and whether it waits behind open popups.
 */
using System;

public abstract class PopupRequest
{
	protected PopupRequest(Type popupType, bool enqueue)
	{
		PopupType	= popupType;
		Enqueue		= enqueue;
	}

	/// <summary>
	/// Checked on request and again when dequeued; false drops the request.
	/// </summary>
	public virtual bool IsValid
	{
		get { return true; }
	}

	public Type PopupType { get; private set; }
	public bool Enqueue { get; private set; }
}
