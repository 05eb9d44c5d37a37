using UnityEngine;

/// <summary>
/// A row of tabs of which one is active; a tab can be switched off. Changing the active tab tells
/// the listeners the old and the new index.
/// </summary>
public class TabView : MonoBehaviour
{
    public delegate void TabIndexChangedEventHandler(int oldIndex, int newIndex);

    public event TabIndexChangedEventHandler TabIndexChangedEvent;

    [SerializeField]
    private GameObject[] _tabs = new GameObject[0];

    private int _activeTabIndex;

    public int TotalTabsAmount { get { return _tabs.Length; } }

    public int ActiveTabIndex
    {
        get { return _activeTabIndex; }
        set
        {
            var oldIndex = _activeTabIndex;
            _activeTabIndex = value;
            if (TabIndexChangedEvent != null)
                TabIndexChangedEvent(oldIndex, value);
        }
    }

    public void SetTabs(GameObject[] tabs)
    {
        _tabs = tabs;
    }

    public void SetTabActive(int index, bool value)
    {
        _tabs[index].SetActive(value);
    }

    public bool IsTabActive(int index)
    {
        return _tabs[index].activeSelf;
    }
}
