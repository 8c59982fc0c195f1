/*
 * Moves a shadow object along the line between two local positions in step with the lamp's swing,
 * and shows it only while the light is on.
 */
using UnityEngine;

public class CGameMainMenuShadow : MonoBehaviour
{
    public GameObject m_Shadow;
    public Vector3 m_ShadowMinPosition;
    public Vector3 m_ShadowMaxPosition;

    public void SetDisplayShadow(bool isLightOn)
    {
        m_Shadow.SetActive(isLightOn);
    }

    public void SetLightProgress(float lightProgress)
    {
        Vector3 diff = m_ShadowMaxPosition - m_ShadowMinPosition;

        // Maps swing progress -1..1 onto 1..0, so +1 puts the shadow at m_ShadowMinPosition, -1 at
        // m_ShadowMaxPosition and 0 halfway between.
        float progress = (-lightProgress + 1) / 2;

        m_Shadow.transform.localPosition = m_ShadowMinPosition + diff * progress;
    }
}
