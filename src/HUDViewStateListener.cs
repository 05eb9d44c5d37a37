using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A class to toggle a GameObject's visibility depending on which states the HUD is in.
/// </summary>
public class HUDViewStateListener : MonoBehaviour
{
    //----------------------------------------------------------------------------------------
    // Characteristics
    //----------------------------------------------------------------------------------------
    #region Characteristics

    /// <summary>
    /// The states in which the GameObject should be shown.
    /// </summary>
    public HUDViewState[] visibleStates;

    #endregion

    //----------------------------------------------------------------------------------------
    // Inspector
    //----------------------------------------------------------------------------------------
    #pragma warning disable 0649
    #region Inspector

    /// <summary>
    /// The parent view of our GameObject. 
    /// Is used to determine the visibility of our GameObject.
    /// </summary>
    [SerializeField]
    protected HUDView hudView;

    #endregion
    #pragma warning restore 0649

    //----------------------------------------------------------------------------------------
    // Fields
    //----------------------------------------------------------------------------------------
    #region Fields

    /// <summary>
    /// True if we registered our event handler at the HUDView
    /// </summary>
    protected bool _registered;
    /// <summary>
    /// Cache of combined states
    /// </summary>
    protected HUDViewState _combinedStates;

    /// <summary>
    /// _stateVisible holds what the view state asks for. While _override is set, _overrideVisible
    /// decides the active state instead.
    /// </summary>
    protected bool _stateVisible;
    protected bool _override;
    protected bool _overrideVisible;

    #endregion

    // ---------------------------------------------------------------------------------------
    // MonoBehaviour
    // ---------------------------------------------------------------------------------------
    #region MonoBehaviour

    /// <summary>
    /// Assigns sets combined states.
    /// </summary>
    protected void Awake()
    {
        // The states are merged into one flag mask so a single AND can test them. An empty array
        // gives 0, so the state never shows the object.
        _combinedStates = 0;
        foreach (HUDViewState state in visibleStates)
        {
            _combinedStates |= state;
        }
    }

    /// <summary>
    /// Registers our event handler at the HUDView
    /// </summary>
    protected void Start()
    {
        // The _registered guard keeps the handler from being added twice.
        if (hudView != null && !_registered)
        {
            hudView.ViewStateChangedEvent += OnViewStateChanged;
            _registered = true;
        }

        // Without a hudView, _stateVisible stays false and the object is deactivated below.
        if (hudView != null)
            _stateVisible = (hudView.ViewState & _combinedStates) != 0;

        if(_stateVisible != gameObject.activeSelf)
            gameObject.SetActive(_stateVisible);
    }

    /// <summary>
    /// Unregisters our event handler from the HUDView
    /// </summary>
    protected void OnDestroy()
    {
        if (hudView != null && _registered)
        {
            hudView.ViewStateChangedEvent -= OnViewStateChanged;
            _registered = false;
        }
    }

    #endregion

    //----------------------------------------------------------------------------------------
    // Methods
    //----------------------------------------------------------------------------------------
    #region Methods

    /// <summary>
    /// Checks if we need to change the GameObject's visibility
    /// </summary>
    protected void OnViewStateChanged(HUDViewState oldState, HUDViewState newState)
    {
        // For example, with combined states A|B and a new state B|C, the AND leaves B, so the
        // object is visible.
        bool visible = (newState & _combinedStates) != 0;

        if (_stateVisible != visible)
        {
            _stateVisible = visible;
            // While overridden, state changes are only recorded so that ClearOverride can restore
            // the latest one.
            if (!_override)
                gameObject.SetActive(_stateVisible);
        }
    }

    public void SetOverride(bool visible)
    {
        // This is what the object currently shows, whether it comes from an earlier override or
        // from the state. SetActive runs only when that changes.
        bool oldVisible = _override ? _overrideVisible : _stateVisible;

        _override = true;
        _overrideVisible = visible;

        if (oldVisible != visible)
            gameObject.SetActive(_overrideVisible);
    }

    public void ClearOverride()
    {
        if (_override)
        {
            _override = false;
            // This returns to state-driven visibility and touches the object only when the
            // override showed something different.
            if (_overrideVisible != _stateVisible)
                gameObject.SetActive(_stateVisible);
        }
    }

    #endregion
}
