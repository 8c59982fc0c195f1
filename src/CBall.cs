/*
 * Makes a light sprite flicker by changing its alpha by a random amount at random intervals. The
 * alpha is clamped between the configured minimum and maximum.
 */
using UnityEngine;

public class CBall : MonoBehaviour
{
    public tk2dSprite m_LightSprite;

    private float m_TimeToChange = 0f;

    public float m_MinAlpha = 0.1f;
    public float m_MaxAlpha = 0.75f;

    public float m_MinAlphaChange = -1f;
    public float m_MaxAlphaChange = 1f;

    public float m_ChangeTimeMin = 0.1f;
    public float m_ChangeTimeMax = 1f;

    void Update()
    {
        m_TimeToChange -= Time.deltaTime;

        if (m_TimeToChange <= 0f)
        {
            ChangeAlpha();
            // The next change comes after a random delay between the minimum and maximum change
            // times.
            m_TimeToChange = Random.Range(m_ChangeTimeMin, m_ChangeTimeMax);
        }
    }

    private void ChangeAlpha()
    {
        var alpha = m_LightSprite.color.a;

        var valueToChange = Random.Range(m_MinAlphaChange, m_MaxAlphaChange);

        alpha += valueToChange;
        alpha = Mathf.Clamp(alpha, m_MinAlpha, m_MaxAlpha);

        // RGB is reset to white each time, so only the alpha carries over.
        m_LightSprite.color = new Color(1f, 1f, 1f, alpha);
    }
}
