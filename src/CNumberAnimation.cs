/*
 * Shows an int on a row of digit objects and can count it from its current value to a new one over
 * m_CountTime seconds. SetNumber either sets the value at once or starts the count. Update
 * advances the count, raises OnUpdated each time the whole number changes, and raises OnFinished
 * once it lands. ShowDigits maps a number onto the digits.
 */
using System;
using UnityEngine;

public class CNumberAnimation : MonoBehaviour
{
    public CNumber[] m_Digits; // as the number reads: the highest digit first, the units last
    public float m_CountTime = 1f;

    public event Action OnUpdated;
    public event Action OnFinished;

    private int m_Number;
    private int m_NumberFrom;
    private int m_NumberTo;
    private float m_Progress;
    private bool m_IsActive;

    private void Update()
    {
        if (!m_IsActive)
            return;

        m_Progress = Mathf.Clamp01(m_Progress + Time.deltaTime / m_CountTime);
        // Truncated interpolation: counting from 100 to 250, progress 0.5 gives 175.
        int number = m_NumberFrom + (int)((m_NumberTo - m_NumberFrom) * m_Progress);
        if (number != m_Number)
        {
            m_Number = number;
            if (OnUpdated != null)
                OnUpdated();
        }

        if (m_Progress >= 1f)
        {
            m_IsActive = false;
            // Snaps the digits to the final value when the count ends.
            ShowDigits(m_Number, true);
            if (OnFinished != null)
                OnFinished();
        }
    }

    public void SetNumber(int number, bool isSet)
    {
        // An unchanged number with no count running is set at once instead of animated.
        if (!isSet && !m_IsActive && number == m_Number)
        {
            isSet = true;
        }

        // A count cut short is snapped to the value it reached, so the new roll starts from what
        // is shown.
        if (m_IsActive && !isSet)
        {
            ShowDigits(m_Number, true);
        }

        ShowDigits(number, isSet);
        if (isSet)
        {
            m_IsActive = false;
            m_Number = number;
            if (OnUpdated != null)
                OnUpdated();
        }
        else
        {
            m_NumberFrom = m_Number;
            m_NumberTo = number;
            m_Progress = 0f;
            m_IsActive = true;
        }
    }

    public void Clear()
    {
        m_IsActive = false;
        m_Number = 0;
        foreach (CNumber digit in m_Digits)
            digit.Clear();
    }

    public bool IsActive()
    {
        return m_IsActive;
    }

    public int GetNumber()
    {
        return m_Number;
    }

    // Leading zeros are empty; when animated, CNumber rolls each digit from the one shown now
    private void ShowDigits(int number, bool isSet)
    {
        // Negative numbers show as 0.
        if (number < 0)
            number = 0;

        int order = 1;
        for (int i = m_Digits.Length - 1; i >= 0; i--, order *= 10)
        {
            int digit = number / order % 10;
            // The units digit is never blank, so 0 shows as one digit. With three digits and 42:
            // units 2, tens 4, hundreds blank since 42 < 100. A number wider than the digits loses
            // its high digits, so 1234 on three digits shows 234.
            bool isEmpty = order > 1 && number < order;

            // When animated, a position that is blank in the new number still rolls if the old
            // number used it; going from 120 to 42 rolls the hundreds to 0.
            if (isSet)
                m_Digits[i].Clear(isEmpty ? (int?)null : digit);
            else if (!isEmpty || m_Number >= order)
                m_Digits[i].SetDigit(digit, number >= m_Number);
        }
    }
}
