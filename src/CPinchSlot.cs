/*
 * Slot whose pinch is present exactly while the pinch's object is active. Clearing hides the pinch
 * but keeps its old color, which GetPinchColor then reports as null.
 */
using UnityEngine;

public class CPinchSlot : MonoBehaviour
{
    public CPinch m_Pinch;

    public CPinch GetPinch()
    {
        return m_Pinch.gameObject.activeSelf ? m_Pinch : null;
    }

    public EPinchColor? GetPinchColor()
    {
        return GetPinch() != null ? (EPinchColor?)m_Pinch.m_PinchColor : null;
    }

    public void SetPinch(EPinchColor? pinchColor)
    {
        if (pinchColor.HasValue)
        {
            m_Pinch.SetColor(pinchColor.Value);
        }
        m_Pinch.gameObject.SetActive(pinchColor.HasValue);
    }
}
