using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using UnityEngine;

/// <summary>
/// Opens popups from requests. A request that may wait (Enqueue) waits while another popup is open
/// and opens when the popups before it have closed; one that may not opens at once, above the
/// others. A request that is not valid, when it comes or when its turn comes, is dropped. The
/// popups live across scene loads, so one opened during loading is still there to answer.
/// </summary>
public class PopupManager : SingletonMonobehaviour<PopupManager>
{
    private readonly List<PopupBaseState> _open = new List<PopupBaseState>();
    private readonly Queue<PopupRequest> _queue = new Queue<PopupRequest>();
    private int _openedFrame = -1;

    /// <summary>
    /// The popups laid out in the scene, by their state's type; the others are made bare.
    /// </summary>
    public readonly Dictionary<Type, GameObject> PopupPrefabs = new Dictionary<Type, GameObject>();

    public PopupBaseState CurrentPopup
    {
        get { return _open.LastOrDefault(); }
    }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    public void RequestPopup(PopupRequest request)
    {
        if (!request.IsValid)
            return;

        if (request.Enqueue && _open.Count > 0)
            _queue.Enqueue(request);
        else
            Open(request);
    }

    /// <summary>
    /// Dismisses the popup on top, as tapping outside it or pressing back does.
    /// </summary>
    public void DismissPopup()
    {
        if (CurrentPopup != null)
            CurrentPopup.Dismiss();
    }

    /// <summary>
    /// Back dismisses the popup on top. This runs after the frame's updates, so the main screen
    /// under it does not take the same press, and a popup that opened in this frame stays.
    /// </summary>
    private void LateUpdate()
    {
        if (CurrentPopup != null && _openedFrame != Time.frameCount && Input.GetKeyDown(KeyCode.Escape))
            DismissPopup();
    }

    /// <summary>
    /// Closes every open popup, the top one first, and forgets the waiting requests.
    /// </summary>
    public void CloseRecursive()
    {
        _queue.Clear();
        while (CurrentPopup != null)
            CurrentPopup.ClosePopup();
    }

    /// <summary>
    /// The main screen's state lies under the popups: it is left while one is open and entered
    /// again when the last one has closed.
    /// </summary>
    private static State BaseState
    {
        get { return FindObjectsOfType<State>().FirstOrDefault(s => s.IsHUDState); }
    }

    internal void OnPopupClosed(PopupBaseState popup)
    {
        _open.Remove(popup);
        Destroy(popup.gameObject);
        if (_open.Count == 0 && _queue.Count == 0 && BaseState != null)
            BaseState.Enter(popup, false);

        while (_open.Count == 0 && _queue.Count > 0)
        {
            var next = _queue.Dequeue();
            if (next.IsValid)
                Open(next);
        }
    }

    /// <summary>
    /// A popup is its state and its view (the state's name with View for State) on one object: a
    /// copy of its prefab, or a new object.
    /// </summary>
    private void Open(PopupRequest request)
    {
        GameObject prefab;
        var popupObject = PopupPrefabs.TryGetValue(request.PopupType, out prefab) ? Instantiate(prefab, transform) : new GameObject(request.PopupType.Name);
        popupObject.transform.SetParent(transform);
        var viewType = request.PopupType.Assembly.GetType(request.PopupType.FullName.Substring(0, request.PopupType.FullName.Length - "State".Length) + "View");
        if (viewType != null && popupObject.GetComponent(viewType) == null)
            popupObject.AddComponent(viewType);

        var popup = (PopupBaseState)(popupObject.GetComponent(request.PopupType) ?? popupObject.AddComponent(request.PopupType));
        if (_open.Count == 0 && BaseState != null)
            BaseState.Leave(popup, false);
        _open.Add(popup);
        _openedFrame = Time.frameCount;
        popup.Init();
        popup.OpenPopup(request);
    }
}
