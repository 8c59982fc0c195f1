/*
 * Drives a swinging main-menu lamp that flickers and casts moving shadows. Update swings the lamp
 * every frame, active or not: it turns a running sine into a small Z rotation and plays a sound at
 * each turn. Only while the lamp is active does Update run the flicker timer and pass the light
 * state and swing progress to each CGameMainMenuShadow in m_Shadows. SetStatus switches activity,
 * sets the light to match and refreshes the shadows straight away, so switching off hides them
 * even though Update no longer updates them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGameMainMenuLamp : MonoBehaviour {
	
    /// <summary>
    /// Full peak-to-peak swing in degrees; the rotation goes half of it each way, so ±4°.
    /// </summary>
    private float m_SwingAngle = 8f;
    private float m_SwingDuration = 2.2f;

    public GameObject m_LampOn;
    public GameObject m_LampOff;
    public List<CGameMainMenuShadow> m_Shadows;

    /// <summary>
    /// Seconds since the last blink step, the wait before the next step, and the number of steps
    /// taken in the current burst.
    /// </summary>
    private float m_Time = 0;
    private float m_BlinkDelay = 0;
    private int m_BlinkCount = 0;

    private bool m_IsLightOn = false;

    private float m_SwingProgress = 0;
    private float m_SwingTime = 0;
    private bool m_SwingToRight = false;

    private bool m_IsActive = false;

    void Start () {
        m_BlinkDelay = 0.5f;
        m_BlinkCount = 0;
        m_SwingProgress = 0;
        m_SwingTime = 0;

        Reset();
	}

    void Update () {

        if (m_IsActive)
        {
            UpdateLightBlinking();

            UpdateShadows();
        }
        UpdateSwing();
	}

    public void SetStatus(bool isOn)
    {
        m_IsActive = isOn;
        Reset();
        UpdateShadows();
    }

    public bool IsLightOn()
    {
        return m_IsLightOn;
    }

    public float GetCurrentSwingProgress()
    {
        return m_SwingProgress;
    }

    private void Reset()
    {
        m_IsLightOn = m_IsActive;
        SetLightState(m_IsLightOn);
    }

    private void UpdateSwing()
    {
        // kyvadlo se pohybuje v ease od -1 do 1
        float lastProgress = m_SwingProgress;
        // Adding deltaTime divided by half the duration makes sin(m_SwingTime·π) complete one
        // period every 2.2 s; at 60 fps m_SwingTime grows by about 0.0152 per frame.
        m_SwingTime += Time.deltaTime / (m_SwingDuration / 2);
        m_SwingProgress = Mathf.Sin(m_SwingTime * Mathf.PI); // hodnota v casu (bez ease)

        // prevedeni na uhel rotace
        float angle = m_SwingAngle / 2 * m_SwingProgress;
        gameObject.transform.rotation = Quaternion.Euler(0, 0, angle);

        // A turn is detected when the progress moves against the stored direction. This fires once
        // per turning point, so twice per cycle. It also fires on the first frame, because the
        // flag starts false while the sine rises from 0.
        if ((lastProgress < m_SwingProgress && !m_SwingToRight) ||
            (lastProgress > m_SwingProgress && m_SwingToRight))
        {
            m_SwingToRight = !m_SwingToRight;
            CAudioManager.Instance.m_MainMenu_LampMove.Play();
        }
    }

    private void UpdateLightBlinking()
    {
        m_Time += Time.deltaTime;
        if (m_Time >= m_BlinkDelay)
        {
            m_Time = 0;

            // Steps below 7 toggle the light after short gaps of roughly one to four frames. The
            // first burst toggles at counts 0–6, so 7 times. Because the count is reset to 0 and
            // then incremented to 1, later bursts toggle only at counts 1–6 before the long lit
            // pause.
            if (m_BlinkCount == 7)
            {
                m_BlinkCount = 0;
                m_BlinkDelay = UnityEngine.Random.Range(2.3333f, 4f);
                SetLightState(true);

                CAudioManager.Instance.m_MainMenu_LampBlink.Play();
            }
            else
            {
                m_BlinkDelay = UnityEngine.Random.Range(0.0166f, 0.06666f);
                m_IsLightOn = !m_IsLightOn;
                SetLightState(m_IsLightOn);
            }
            m_BlinkCount++;
        }
    }

    private void SetLightState(bool isOn)
    {
        m_IsLightOn = isOn;

        m_LampOff.SetActive(!isOn);
        m_LampOn.SetActive(isOn);
    }

    private void UpdateShadows()
    {
        foreach (CGameMainMenuShadow shadow in m_Shadows)
        {
            shadow.SetDisplayShadow(m_IsLightOn);
            shadow.SetLightProgress(m_SwingProgress);
        }
    }
}
