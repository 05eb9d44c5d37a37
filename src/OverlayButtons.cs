/*
 * Holds the info, move, upgrade and demolish buttons of a building overlay. One tweener plays
 * forward to open the overlay and in reverse to close it. Get reuses the component already on an
 * object or has the overlay manager singleton create one from its buttons prefab.
 */
using UnityEngine;
using IXBERO.Core;
using Tweening;
using System;

public class OverlayButtons : MonoBehaviour
{
    #pragma warning disable 0649
    #region Inspector

    [SerializeField]
    private OverlayButton _infoButton;
    [SerializeField]
    private OverlayButton _moveButton;
    [SerializeField]
    private OverlayButton _upgradeButton;
    [SerializeField]
    private OverlayButton _demolishButton;

    [SerializeField]
    private Tweener _tweener;

    #endregion
    #pragma warning restore 0649
    
    public OverlayButton InfoButton
    {
        get
        {
            return _infoButton;
        }
    }
    public OverlayButton MoveButton
    {
        get
        {
            return _moveButton;
        }
    }
    public OverlayButton UpgradeButton
    {
        get
        {
            return _upgradeButton;
        }
    }
    public OverlayButton DemolishButton
    {
        get
        {
            return _demolishButton;
        }
    }

    /// <summary>
    /// Looks only on the component's own GameObject and creates an overlay when none is found
    /// there.
    /// </summary>
    public static OverlayButtons Get(Component comp)
    {
        OverlayButtons buttons = comp.GetComponent<OverlayButtons>();
        if (buttons == null)
        {
            buttons = Create(comp.gameObject);
        }

        return buttons;
    }

    public void ShowOpenAnimation(Action onFinished = null)
    {
        // Stops a running tween so the new animation starts from its reset point.
        if (_tweener.IsPlaying)
            _tweener.Stop();

        if (onFinished != null)
        {
            // Declared as null first so the lambda can refer to itself and unsubscribe. The
            // callback then runs on the first finish only and does not build up over repeated
            // calls.
            Tweener.FinishedPlayingEventHandler onFinishedInternal = null;
            onFinishedInternal = (tweener) =>
            {
                tweener.FinishedPlaying -= onFinishedInternal;
                onFinished();
            };
            _tweener.FinishedPlaying += onFinishedInternal;
        }

        // Opening resets with false and plays forward. Closing below resets with true and plays in
        // reverse.
        _tweener.Reset(false);
        _tweener.Play();
    }
    public void ShowCloseAnimation(Action onFinished = null)
    {
        if (_tweener.IsPlaying)
            _tweener.Stop();

        if (onFinished != null)
        {
            Tweener.FinishedPlayingEventHandler onFinishedInternal = null;
            onFinishedInternal = (tweener) =>
            {
                tweener.FinishedPlaying -= onFinishedInternal;
                onFinished();
            };
            _tweener.FinishedPlaying += onFinishedInternal;
        }

        _tweener.Reset(true);
        _tweener.PlayReverse();
    }

    private static OverlayButtons Create(GameObject go)
    {
        OverlayManager manager = SingletonMonobehaviour<OverlayManager>.Instance;
        // The manager builds the overlay for the given object from its buttons prefab.
        return manager.CreateOverlay<OverlayButtons>(go, manager.ButtonsPrefab);
    }
}
