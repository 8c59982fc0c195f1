/*
 * Scales the bar's x by the clamped progress: 0.25 gives a quarter of m_FullScaleX.
 */
using UnityEngine;

public class CProgressBar : MonoBehaviour
{
    public Transform m_Bar;
    public float m_FullScaleX = 1f;

    public void SetProgressValue(float value)
    {
        Vector3 scale = m_Bar.localScale;
        scale.x = m_FullScaleX * Mathf.Clamp01(value);
        m_Bar.localScale = scale;
    }
}
