/*
 * A slider knob whose local x position, between a minimum and a maximum position, stands for a
 * volume from 0 to 1. Selecting it through CInputHandleElement enlarges it and lets
 * UpdateInputPosition drag it. Each drag clamps x and raises OnVolumeChanged with the new volume.
 * HandleLeapPinchReleased ends the drag. Touches made while not dragging only change the tint.
 */
using System;
using UnityEngine;

public class CAudioVolumeSetting : MonoBehaviour
{
    public Vector3 m_MinVolumePosition;
    public Vector3 m_MaxVolumePosition;

    private CInputHandleElement m_InputHandleElement;
    private bool m_IsSelected = false;

    public event Action<float> OnVolumeChanged;

    void Start()
    {
        m_InputHandleElement = GetComponent<CInputHandleElement>();
        m_InputHandleElement.OnTouched += HandleInputHandleElementOnTouched;
        m_InputHandleElement.OnTouchLost += HandleInputHandleElementOnTouchLost;
        m_InputHandleElement.OnSelected += HandleInputHandleElementOnSelected;
    }

    private void HandleInputHandleElementOnSelected(GameObject sender, Vector3 position)
    {
        m_IsSelected = true;
        UpdateScale();
        UpdateHighlight();
    }

    private void HandleInputHandleElementOnTouchLost(GameObject sender, Vector3 position)
    {
        if (!m_IsSelected)
        {
            UpdateHighlight();
        }
    }

    private void HandleInputHandleElementOnTouched(GameObject sender, Vector3 position)
    {
        if (!m_IsSelected)
        {
            UpdateHighlight();
        }
    }

    public void HandleLeapPinchReleased()
    {
        if (m_IsSelected)
        {
            m_IsSelected = false;
            UpdateScale();
            UpdateHighlight();
        }
    }

    public void UpdateInputPosition(Vector3 position)
    {
        if (m_IsSelected)
        {
            // The position is made relative to the parent by subtracting the parent's world
            // position.
            var localPosition = position - gameObject.transform.parent.transform.position;
            var x = Mathf.Clamp(localPosition.x, m_MinVolumePosition.x,m_MaxVolumePosition.x);
            // The y and z coordinates are pinned to the minimum position so the knob stays on its
            // track.
            gameObject.transform.localPosition = new Vector3(x, m_MinVolumePosition.y, m_MinVolumePosition.z);

            if (OnVolumeChanged != null)
            {
                OnVolumeChanged(GetVolume());
            }
        }
    }

    public bool IsHandlingVolume()
    {
        return m_IsSelected;
    }

    public void SetVolume(float volume)
    {
        // Every component is interpolated. The volume isn't clamped and OnVolumeChanged isn't
        // raised. For example, a volume of 0.25 with a minimum x of 0 and a maximum x of 4 puts x
        // at 1.
        gameObject.transform.localPosition = m_MinVolumePosition + (m_MaxVolumePosition-m_MinVolumePosition)*volume;
    }

    public float GetVolume()
    {
        var x = (gameObject.transform.localPosition.x - m_MinVolumePosition.x);
        var maxX = (m_MaxVolumePosition.x - m_MinVolumePosition.x);

        // This is the inverse of SetVolume on x only. For example, an x of 3 between 0 and 4 gives
        // 0.75. Equal minimum and maximum x divide by zero.
        return x/maxX;
    } 

    private void UpdateScale()
    {
        if (m_IsSelected)
        {
            gameObject.transform.localScale = Vector3.one * 1.5f;
        }
        else
        {
            gameObject.transform.localScale = Vector3.one;
        }
    }

    private void UpdateHighlight()
    {
        var sprite = GetComponent<tk2dSprite>();
        // The tint shows only while the knob is touched but not being dragged.
        if (!m_IsSelected && m_InputHandleElement.IsTouched())
        {
            sprite.color = new Color(0.99f, 3f, 0.48f, 0.8f);
        }
        else
        {
            sprite.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    void OnDestroy()
    {
        OnVolumeChanged = null;
    }
}
