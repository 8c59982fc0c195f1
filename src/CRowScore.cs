/*
 * Lights a turn's result as bulbs, white ones first and then orange. It lights one bulb per
 * m_BulbDelay seconds with a sound each, or all at once and silently. A non-null m_TurnResult
 * means bulbs remain to show; ShowNextBulb clears it after the last one.
 */
using UnityEngine;

public class CRowScore : MonoBehaviour
{
    public GameObject[] m_WhiteBulbs;
    public GameObject[] m_OrangeBulbs;

    public float m_BulbDelay = 0.3f;

    private CTurnResult m_TurnResult;
    private int m_ShownBulbs;
    private float m_TimeToNextBulb;

    public void Clear()
    {
        // Assumes m_OrangeBulbs is at least as long as m_WhiteBulbs.
        for (int i = 0; i < m_WhiteBulbs.Length; i++)
        {
            m_WhiteBulbs[i].SetActive(false);
            m_OrangeBulbs[i].SetActive(false);
        }
        m_TurnResult = null;
    }

    public void Show(CTurnResult turnResult, bool isSet)
    {
        Clear();

        m_TurnResult = turnResult;
        m_ShownBulbs = 0;
        // The first bulb lights one delay after Show, not at once.
        m_TimeToNextBulb = m_BulbDelay;

        if (isSet)
        {
            while (ShowNextBulb(false))
            {
            }
        }
    }

    private void Update()
    {
        if (m_TurnResult != null)
        {
            m_TimeToNextBulb -= Time.deltaTime;

            if (m_TimeToNextBulb <= 0f)
            {
                m_TimeToNextBulb = m_BulbDelay;
                ShowNextBulb(true);
            }
        }
    }

    private bool ShowNextBulb(bool playSound)
    {
        if (m_ShownBulbs >= m_TurnResult.m_WhiteCount + m_TurnResult.m_OrangeCount)
        {
            m_TurnResult = null;
            return false;
        }

        // Both arrays share one position index: white 2 and orange 1 light white[0], white[1] and
        // orange[2].
        bool isWhite = m_ShownBulbs < m_TurnResult.m_WhiteCount;
        (isWhite ? m_WhiteBulbs : m_OrangeBulbs)[m_ShownBulbs].SetActive(true);
        m_ShownBulbs++;

        if (playSound)
        {
            AudioSource sound = isWhite ? CAudioManager.Instance.m_Level_GreenBulb : CAudioManager.Instance.m_Level_YellowBulb;
            sound.PlayOneShot(sound.clip);
        }
        return true;
    }
}
