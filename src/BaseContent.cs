/*
 * Base for the content of a popup tab: Setup marks it open, keeps the popup and calls OnSetup,
 * OpenContentView shows it and then calls OnContentOpened, and CloseContentView undoes this.
 */
using PELNEZA;
using UnityEngine;

public abstract class BaseContent : MonoBehaviour
{
	public bool              IsOpen { get; private set; }
	public PopupBaseView PopupView { get; private set; }

	public void Setup(ContentParams contentParams, PopupBaseView popupView)
	{
		if (IsOpen)
		{
			Debug.LogWarning("Content already open");
			return;
		}

		IsOpen = true;
		PopupView = popupView;

		OnSetup(contentParams);
	}

	public void OpenContentView()
	{
		ContentViewOpenEffect();
		OnContentOpened();
	}

	public void CloseContentView()
	{
		if (!IsOpen)
		{
			Debug.LogWarning("Content already closed");
			return;
		}

		IsOpen = false;

		OnContentClosed();
		ContentViewCloseEffect();

		// PopupView is cleared only after both close steps have run, so OnContentClosed and the
		// close effect can still use it.
		PopupView = null;
	}

	protected virtual void ContentViewOpenEffect()
	{
		gameObject.SetActive(true);
	}

	protected virtual void ContentViewCloseEffect()
	{
		gameObject.SetActive(false);
	}

	protected abstract void OnSetup(ContentParams contentParams);
	protected abstract void OnContentOpened();
	protected abstract void OnContentClosed();
}
