/*
 * Base class for game screens: it switches the screen's GameObject on and off, tracks whether the
 * screen is activated and raises events around each change. It also passes Unity updates and touch
 * input to virtual hooks that subclasses override, and input reaches the touch elements and hooks
 * only while CanHandleInput allows it.
 */
using System;
using UnityEngine;

public class CGameScreen : MonoBehaviour
{
    public enum EGameScreenState
    {
        ACTIVATED,
        DEACTIVATED
    }

    public CGameLogic m_GameLogic;
    public CTouchManager m_TouchManager;

    /// <summary>
    /// Screens start DEACTIVATED, so Deactivate does nothing until Activate has run.
    /// </summary>
    protected EGameScreenState m_GameScreenState = EGameScreenState.DEACTIVATED;

    public event EventHandler OnActivating;
    public event EventHandler OnActivated;
    public event EventHandler OnDeactivating;
    public event EventHandler OnDeactivated;

    private void Update()
    {
        UpdateInternal();
    }

    public void StartScreen()
    {
        StartInternal();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        // The order is the OnActivating event, showing, the activating hook, setting ACTIVATED,
        // the activated hook, then OnActivated; there is no guard, so calling it on an active
        // screen runs it all again.
        Raise(OnActivating);
        Show();
        OnActivatingInternal();
        m_GameScreenState = EGameScreenState.ACTIVATED;
        OnActivatedInternal();
        Raise(OnActivated);
    }

    public void Deactivate()
    {
        if (m_GameScreenState == EGameScreenState.DEACTIVATED)
        {
            return;
        }

        Raise(OnDeactivating);
        // The deactivating hook runs while the object is still shown and the state is still
        // ACTIVATED.
        OnDeactivatingInternal();
        Hide();
        m_GameScreenState = EGameScreenState.DEACTIVATED;
        OnDeactivatedInternal();
        Raise(OnDeactivated);
    }

    public EGameScreenState GetState()
    {
        return m_GameScreenState;
    }

    private void Raise(EventHandler handler)
    {
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    #region Input handling

    public void HandleInputMoving(int index, Vector3 position)
    {
        // The subclass hook runs after the touch elements have had the input, and only if input
        // was allowed.
        if (HandleElements(element => element.HandleInputMoving(position)))
        {
            OnInputMoving(index, position);
        }
    }

    public void HandleInputShortSelect(Vector3 position)
    {
        // Short and long selects reach only the elements, with no subclass hook.
        HandleElements(element => element.HandleInputShortSelect(position));
    }

    public void HandleInputLongSelect(Vector3 position)
    {
        HandleElements(element => element.HandleInputLongSelect(position));
    }

    public void HandleInputReleased(Vector3 position)
    {
        if (HandleElements(element => element.HandleInputReleased(position)))
        {
            OnInputReleased(position);
        }
    }

    public void HandleInputSwipe(Vector3 position, Vector3 direction)
    {
    }

    /// <summary>
    /// Returns false without touching any element when CanHandleInput refuses; otherwise applies
    /// the action through CInputHandleElement.ForEach with this screen's touch manager and returns
    /// true.
    /// </summary>
    private bool HandleElements(Action<CInputHandleElement> action)
    {
        if (!CanHandleInput())
        {
            return false;
        }

        CInputHandleElement.ForEach(m_TouchManager, action);
        return true;
    }

    #endregion

    protected virtual void StartInternal() { }
    protected virtual void UpdateInternal() { }
    protected virtual void OnActivatingInternal() { }
    protected virtual void OnActivatedInternal() { }
    protected virtual void OnDeactivatingInternal() { }
    protected virtual void OnDeactivatedInternal() { }
    protected virtual void OnInputMoving(int index, Vector3 position) { }
    protected virtual void OnInputReleased(Vector3 position) { }

    protected virtual bool CanHandleInput()
    {
        return m_GameScreenState == EGameScreenState.ACTIVATED;
    }
}
