using UnityEngine;

// The board's time (m:ss) and score. The board sets the time: a one-second step rolls the digits up, other
// changes show at once. SetTimeToZero (the game end's time bonus) rolls the time down to 0:00.
public class CScoreTime : MonoBehaviour
{
    public CDigitAnimation[] m_TimeDigits; // minutes first, the last two are the seconds (m:ss)
    public CNumberAnimation m_ScoreNumber;

    private int m_Time;
    private int m_Score;
    private Vector3? m_OriginalPosition;

    private void Awake()
    {
        if (m_OriginalPosition == null)
            m_OriginalPosition = transform.localPosition;
    }

    public int GetTime()
    {
        return m_Time;
    }

    public void SetTime(int seconds)
    {
        ShowTime(seconds, seconds != m_Time + 1);
    }

    public void SetTimeToZero()
    {
        ShowTime(0, false);
    }

    public int GetScore()
    {
        return m_Score;
    }

    public void SetScore(int score, bool isSet)
    {
        m_Score = score;
        m_ScoreNumber.SetNumber(score, isSet);
    }

    public void SetToOriginalPosition()
    {
        Awake();
        transform.localPosition = m_OriginalPosition.Value;
    }

    private void ShowTime(int seconds, bool isSet)
    {
        int shownTime = m_Time / 60 * 100 + m_Time % 60;
        m_Time = seconds;
        int time = m_Time / 60 * 100 + m_Time % 60;
        int order = 1;
        for (int i = m_TimeDigits.Length - 1; i >= 0; i--, order *= 10)
        {
            int digit = time / order % 10;
            if (isSet)
                m_TimeDigits[i].SetDigit(digit);
            else if (digit != shownTime / order % 10)
            {
                if (time > shownTime)
                    m_TimeDigits[i].Up(digit);
                else
                    m_TimeDigits[i].Down(digit);
            }
        }
    }
}
