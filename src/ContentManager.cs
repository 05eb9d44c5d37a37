/*
 * Links a TabView to content objects. Each change of tab index closes the current content, gets
 * the content and its params for the new index through the two delegates, and then sets up and
 * opens that content. An index that points at an inactive tab is redirected by writing a later
 * index back to the tab view, and that call opens nothing itself. Clean unsubscribes from the tab
 * view and closes the last content.
 */
using PELNEZA;

public class ContentManager
{
	public delegate BaseContent         ContentForIndexHandler(int     index);
	public delegate ContentParams ContentParamsForIndexHandler(int index);

	private BaseContent                          _currentContent;
	private TabView                               _tabView;
	private PopupBaseView                       _popupView;
	private ContentForIndexHandler       _contentForIndexGetter;
	private ContentParamsForIndexHandler _contentParamsForIndexGetter;

	public ContentManager(TabView tabView, PopupBaseView popupView, ContentForIndexHandler contentForIndexGetter, ContentParamsForIndexHandler contentParamsForIndexGetter)
	{
		_popupView                    = popupView;
		_tabView                      = tabView;
		_contentForIndexGetter        = contentForIndexGetter;
		_contentParamsForIndexGetter  = contentParamsForIndexGetter;

		_tabView.TabIndexChangedEvent += OnTabIndexChangedEvent;
	}

	public void Clean()
	{
		_tabView.TabIndexChangedEvent -= OnTabIndexChangedEvent;
		CloseCurrentContent();

		_contentForIndexGetter       = null;
		_contentParamsForIndexGetter = null;
		_popupView                   = null;
		_tabView                     = null;
	}

	public BaseContent OpenContent(int tabIndex)
	{
		// If the requested tab is already active and no content is open, the handler is called
		// directly so that the content gets opened.
		if (_tabView.ActiveTabIndex == tabIndex)
		{
			if (_currentContent == null)
			{
				OnTabIndexChangedEvent(_tabView.ActiveTabIndex, tabIndex);
			}
		}
		else
		{
			_tabView.ActiveTabIndex = tabIndex;
		}

		// May be null when the content delegate returned nothing for the index.
		return _currentContent;
	}

	public void CloseCurrentContent()
	{
		if (_currentContent != null)
		{
			_currentContent.CloseContentView();
			_currentContent = null;
		}
	}

	public int TotalTabAmount()
	{
		return _tabView.TotalTabsAmount;
	}

	public void SetTabActive(int index, bool value)
	{
		_tabView.SetTabActive(index, value);
	}

	public bool IsTabActive(int index)
	{
		return _tabView.IsTabActive(index);
	}

	/// <summary>
	/// Returns alternate index for requested index, skipping inactive tabs.
	/// </summary>
	/// <returns>The index to be used.</returns>
	protected virtual int IndexRedirect(int index)
	{
		// With 4 tabs where tab 1 is inactive, index 1 becomes 2. The last index, 3, is returned
		// even when it is inactive, because the recursion stops there.
		if (!IsTabActive(index) && index < (_tabView.TotalTabsAmount - 1))
		{
			// NOTE if tab is not active we switch to next tab
			return IndexRedirect(index + 1);
		}

		return index;
	}

	private void OnTabIndexChangedEvent(int oldIndex, int newIndex)
	{
		var redirectedIndex = IndexRedirect(newIndex);

		// A different index means the requested tab is inactive, so the redirected index is
		// written back and this call returns without closing or opening content.
		if (redirectedIndex != newIndex)
		{
			_tabView.ActiveTabIndex = redirectedIndex;
			return;
		}

		CloseCurrentContent();

		// A null result is only logged, and _currentContent stays null.
		_currentContent = _contentForIndexGetter(newIndex);

		if (_currentContent != null)
		{
			if (!_currentContent.IsOpen)
			{
				_currentContent.Setup(_contentParamsForIndexGetter(newIndex), _popupView);
				_currentContent.OpenContentView();
			}
			else
			{
				UnityEngine.Debug.LogWarning("Content is already open", _currentContent);
			}
		}
		else
		{
			UnityEngine.Debug.LogWarningFormat("No content for tab index {0}", newIndex);
		}
	}
}
