using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CNumber : MonoBehaviour
{
    public GameObject[]      m_Digits;

    public GameObject        m_EmptyDigit;

    public float             m_AnimationStepPerSec = 1;
    public int               m_DigitWidth = 18;
    public int               m_DigitHeight = 36;

    bool                     m_IsForwardAnimation;
    bool                     m_IsAnimating;
    int?                     m_ActualDigit;
    float                    m_AnimationProgress;

    GameObject[]             m_AnimatedPart = new GameObject[2];

    Queue<int?>              m_AnimatedDigits = new Queue<int?>();
    Queue<AnimationInfo>     m_AnimationQueue = new Queue<AnimationInfo>(); 
    List<int>                m_RestrictedDigits = new List<int>();
    
    void Start ()
    {
    }

    void Update ()
    {
        if ( m_IsAnimating )
            UpdateAnimation();
    }

    public void Clear( int? digitToSet = null )
    {
        StopAnimation();

        GameObject digitGameObject = null;

        for ( int i = 0; i < m_Digits.Length; i++ )
        {
            if ( i == digitToSet && digitToSet != null )
                digitGameObject = m_Digits[i];
            else
                m_Digits[i].SetActive( false );
        }

        if ( digitToSet == null )
            digitGameObject = m_EmptyDigit;
        else
            m_EmptyDigit.SetActive( false );

        digitGameObject.SetActive( true );
        SetDigitOffset( digitGameObject, 0 );
        m_ActualDigit = digitToSet;
    }

    /// <param name="forward">Used for specified direction animation, like from 1 to 9 having 9 animation forward or backward</param>
    public void SetDigit( int digit, bool? forward = null )
    {
        if ( digit < 0 || digit > 9 )
            return;

        if ( m_IsAnimating )
        {
            m_AnimationQueue.Enqueue( new AnimationInfo( digit, forward ) );
            return;
        }

        if ( m_ActualDigit != null && digit == m_ActualDigit.Value )
        {
            return;
        }

        PrepareAnimation( digit, forward );
        PrepareNextPart();
        StartAnimation();
    }

    /// <param name="restrictedDigits">Digits that won't be used in animation, maybe valuable when we don't have some digits</param>
    public void AddRestrictedDigits( params int[] restrictedDigits )
    {
        foreach ( int digit in restrictedDigits )
        {
            if (!m_RestrictedDigits.Contains(digit))
            {
                m_RestrictedDigits.Add(digit);
            }
        }
    }

    void UpdateAnimation()
    {
        m_AnimationProgress += m_AnimationStepPerSec * Time.deltaTime;

        // Part of digits is done, let's set next digit to show
        if ( m_AnimationProgress >= 1 )
        {
            m_AnimationProgress--;

            if ( m_AnimatedDigits.Count > 0 ) // Still we have to animate to some digits
            {
                PrepareNextPart();
            }
            else if ( m_AnimationQueue.Count > 0 )
            {
                StopAnimation( false );

                AnimationInfo info = m_AnimationQueue.Dequeue();
                SetDigit( info.Digit, info.Forward );
            }
            else // We set our final state, stop animating
            {
                StopAnimation();
            }
        }

        if ( m_IsAnimating )
            SetDigitsPositions();
    }

    void SetDigitsPositions()
    {
        float firstPosition;
        float secondPosition;

        if ( m_IsForwardAnimation )
        {
            firstPosition  = m_DigitHeight * m_AnimationProgress;
            secondPosition = firstPosition - m_DigitHeight;
        }
        else
        {
            firstPosition  = -m_DigitHeight * m_AnimationProgress;
            secondPosition = firstPosition  + m_DigitHeight;
        }

        SetDigitOffset( m_AnimatedPart[0], firstPosition );
        SetDigitOffset( m_AnimatedPart[1], secondPosition );
    }

    void SetDigitOffset( GameObject digit, float offset )
    {
        digit.transform.localPosition = new Vector3( digit.transform.localPosition.x, offset, digit.transform.localPosition.z );
    }

    void PrepareAnimation( int digit, bool? forward )
    {
        int startFrom;
        int endTo;

        if ( m_ActualDigit == null ) // m_ActualDigit is value to start animation from, if it's null - we should put null to animation queue,
        {                            // which will be replaced by current digit later
            m_AnimatedDigits.Enqueue( null );
            startFrom = 0;
        }
        else
        {
            startFrom = m_ActualDigit.Value;
        }

        bool isForwardAnimation;

        if ( forward != null )
        {
            isForwardAnimation = forward.Value;

            if ( isForwardAnimation && digit < startFrom && m_ActualDigit != null ) // For example forward from 5 to 1 goes through 9 and 0
                endTo = digit + 10;
            else if ( !isForwardAnimation && digit > startFrom )
                endTo = digit - 10;
            else
                endTo = digit;
        }
        else
        {
            endTo = digit;
            isForwardAnimation = startFrom <= digit;
        }

        FillAnimatedDigits( startFrom, endTo, isForwardAnimation );

        m_IsForwardAnimation = isForwardAnimation;
    }

    void FillAnimatedDigits( int startFrom, int endTo, bool isForwardAnimation )
    {
        if ( isForwardAnimation )
        {
            for (int i = startFrom; i <= endTo; i++)
            {
                int digit = i % 10;

                if(!m_RestrictedDigits.Contains(digit))
                {
                    m_AnimatedDigits.Enqueue(digit);
                }
            }
        }
        else
        {
            for (int i = startFrom; i >= endTo; i--)
            {
                int digit = i % 10;
                if (digit < 0)
                    digit += 10;

                if(!m_RestrictedDigits.Contains(digit))
                {
                    m_AnimatedDigits.Enqueue(digit);
                }
            }
        }
    }

    void PrepareNextPart()
    {
        if ( m_AnimatedPart[0] != null ) // If we have two digits - we have to get first out
            m_AnimatedPart[0].SetActive( false );

        m_AnimatedPart[0] = m_AnimatedPart[1] != null ? m_AnimatedPart[1] : GetDigitGameObject( m_AnimatedDigits.Dequeue() );
        m_AnimatedPart[0].SetActive( true );

        m_ActualDigit = m_AnimatedDigits.Dequeue();
        m_AnimatedPart[1] = GetDigitGameObject( m_ActualDigit );
        m_AnimatedPart[1].SetActive( true );
    }

    GameObject GetDigitGameObject( int? digit )
    {
        if ( digit == null )
            return m_EmptyDigit;

        return m_Digits[digit.Value];
    }

    void StartAnimation()
    {
        m_IsAnimating = true;
    }

    void StopAnimation( bool resetProgress = true )
    {
        m_IsAnimating = false;

        if ( m_AnimatedPart[0] != null )
            m_AnimatedPart[0].SetActive( false );

        m_AnimatedPart[1] = null;

        m_AnimatedDigits.Clear();

        if ( resetProgress )
            m_AnimationProgress = 0;
    }

    struct AnimationInfo
    {
        public int   Digit;
        public bool? Forward;

        public AnimationInfo( int digit, bool? forward )
        {
            Digit   = digit;
            Forward = forward;
        }
    }
}
