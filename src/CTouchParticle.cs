/*
 * While a touch is held and m_IsOn is set, emits a ring-shaped burst of particles every frame
 * around the last input position; the input callbacks set the touch flag and the positions that
 * Update reads.
 */
using System;
using UnityEngine;

public class CTouchParticle : MonoBehaviour
{
    public float m_Radius = 5f;
    public int m_Particles = 100;
    public float m_VelocityMin = 5f;
    public float m_VelocityMax = 25f;
    public float m_OffsetZ = -50f;
    public float m_Size = 5f;
    public float m_LifeTime = 0.25f;

    public ParticleSystem m_TouchParticle = null;

    private bool m_IsTouched = false;
    private Vector3 m_LastTouchedParticlePosition = new Vector3(0f, 0f, 0f);
    private Vector3 m_LastInputPosition = new Vector3(0f, 0f, 0f);

    public bool m_IsOn = false;

	private void Update()
	{
        EmitTouchParticle();
	}

    private void EmitTouchParticle()
    {
        if (m_IsTouched && m_IsOn)
        {
            Vector3 inputPosition = m_LastInputPosition;
            inputPosition.z = m_OffsetZ;

            Vector3 lastParticlePosition = m_LastTouchedParticlePosition;
            lastParticlePosition.z = m_OffsetZ;

            // Points from the current input back to where the last burst was emitted, which gives
            // a trailing drift. It is zero after UpdateInputPosition, which sets both positions to
            // the same value, until OnInputShortSelect moves only the input.
            Vector3 startVelocity = lastParticlePosition - inputPosition;

            for (int i = 0; i < m_Particles; i++)
            {
                float x = UnityEngine.Random.Range(-1.0f, 1.0f);
                float y = UnityEngine.Random.Range(-1.0f, 1.0f);
                // A random direction in the XY plane scaled to m_Radius, so particles start on a
                // ring; outward speed is m_Radius times the random factor, for example 5 * 5..25 =
                // 25..125.
                Vector3 mod = new Vector3(x, y, 0f).normalized * m_Radius;
                m_TouchParticle.Emit(
                    inputPosition + mod,
                    startVelocity + mod * UnityEngine.Random.Range(m_VelocityMin, m_VelocityMax),
                    m_Size,
                    m_LifeTime,
                    Color.white);
            }

            // Stored so that next frame's drift reflects only input movement since this burst.
            m_LastTouchedParticlePosition = inputPosition;
        }
    }

    public void OnInputReleased(Vector3 position)
    {
        m_IsTouched = false;
    }
    
    public void OnInputShortSelect(Vector3 position)
    {
        m_IsTouched = true;
        m_LastInputPosition = position;
    }
    
    public void UpdateInputPosition(Vector3 position)
    {
        m_LastInputPosition = position;
        m_LastTouchedParticlePosition = position;
    }
}
