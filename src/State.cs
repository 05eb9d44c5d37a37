using UnityEngine;

/// <summary>
/// A state of the game's screens, with its view on the same GameObject. While the state is
/// entered, OnUpdate runs every frame.
/// </summary>
public abstract class State : MonoBehaviour
{
    protected bool _isInState;

    public virtual bool IsHUDState
    {
        get { return false; }
    }

    public StateView View
    {
        get { return GetComponent<StateView>(); }
    }

    public virtual void Init()
    {
    }

    public virtual void Enter(State oldState)
    {
        Enter(oldState, true);
    }

    public virtual void Leave(State newState)
    {
        Leave(newState, true);
    }

    public virtual void Enter(State oldState, bool openView)
    {
        _isInState = true;
        if (openView && View != null)
            View.Open();
    }

    public virtual void Leave(State newState, bool closeView)
    {
        _isInState = false;
        if (closeView && View != null)
            View.Close();
    }

    protected virtual void OnUpdate()
    {
    }

    private void Update()
    {
        if (_isInState)
            OnUpdate();
    }
}

/// <summary>
/// What a state shows; it is shown while open.
/// </summary>
public abstract class StateView : MonoBehaviour
{
    public State State
    {
        get { return GetComponent<State>(); }
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
