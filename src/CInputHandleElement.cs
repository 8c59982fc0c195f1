/*
 * Turns press positions into per-object touch events. The touch collider decides whether a
 * position hits this object. A change in that hit raises OnTouched or OnTouchLost. A press that
 * starts on the object raises OnSelected, and its release raises OnReleased. ForEach passes one
 * input call to every element that sits on a touch manager's colliders.
 */
using System;
using UnityEngine;

public class CInputHandleElement : MonoBehaviour
{
    public CTouchCollider m_TouchCollider;

    public event Action<GameObject, Vector3> OnTouched;
    public event Action<GameObject, Vector3> OnTouchLost;
    public event Action<GameObject, Vector3> OnSelected;
    public event Action<GameObject, Vector3> OnReleased;

    private bool m_IsTouched = false;
    private bool m_IsSelected = false;

    private void Awake()
    {
        // A collider set in the inspector is kept; otherwise the one on this object is used.
        if (m_TouchCollider == null)
        {
            m_TouchCollider = GetComponent<CTouchCollider>();
        }
    }

    public bool IsTouched()
    {
        return m_IsTouched;
    }

    public void HandleInputMoving(Vector3 position)
    {
        SetTouched(m_TouchCollider.IsTouched(position), position);
    }

    public void HandleInputShortSelect(Vector3 position)
    {
        HandleInputMoving(position);
        if (m_IsTouched)
        {
            m_IsSelected = true;
            Raise(OnSelected, position);
        }
    }

    // the press was already selected by its short select
    public void HandleInputLongSelect(Vector3 position)
    {
        HandleInputMoving(position);
    }

    /// <summary>
    /// Moving first updates the hit state. OnReleased then follows the select even if the press
    /// ended off the object. The final SetTouched raises OnTouchLost only if the object was still
    /// touched.
    /// </summary>
    public void HandleInputReleased(Vector3 position)
    {
        HandleInputMoving(position);
        if (m_IsSelected)
        {
            m_IsSelected = false;
            Raise(OnReleased, position);
        }
        SetTouched(false, position);
    }

    private void SetTouched(bool isTouched, Vector3 position)
    {
        // Events fire only on a change, so repeated moves inside the object raise OnTouched once.
        if (m_IsTouched != isTouched)
        {
            m_IsTouched = isTouched;
            Raise(isTouched ? OnTouched : OnTouchLost, position);
        }
    }

    private void Raise(Action<GameObject, Vector3> handler, Vector3 position)
    {
        if (handler != null)
        {
            handler(gameObject, position);
        }
    }

    public static void ForEach(CTouchManager touchManager, Action<CInputHandleElement> action)
    {
        foreach (CTouchCollider collider in touchManager.m_Colliders)
        {
            CInputHandleElement element = collider.GetComponent<CInputHandleElement>();
            if (element != null)
            {
                action(element);
            }
        }
    }
}
