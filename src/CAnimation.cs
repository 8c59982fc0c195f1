/*
 * Moves or scales the object from the value it has when started toward a target vector. The
 * progress follows an AnimationCurve over a fixed duration of m_EndTime minus m_StartTime.
 * StartAnimation captures the start value. Each Update then advances the elapsed time and applies
 * the curve until the duration has passed. When this animation starts is left to the caller, here
 * through WasStarted and m_StartTime.
 */
using UnityEngine;

public class CAnimation : MonoBehaviour
{
    public EAnimationType m_AnimationType;
    public AnimationCurve m_AnimationCurve;
    public float m_StartTime;
    public float m_EndTime;
    public Vector3 m_ValueToAnimate;
    /// <summary>
    /// This is captured in StartAnimation rather than Awake, so it is the value at the moment the
    /// animation begins.
    /// </summary>
    private Vector3 m_OriginalValue;

    private bool m_WasStarted = false;
    private float m_TimeFromStart = 0f;
    private float m_AnimationTime;

    private void Awake()
    {
        // The duration is computed once. Later changes to the start or end time are ignored. With
        // a duration of zero, Update never animates and IsActive is false.
        m_AnimationTime = m_EndTime - m_StartTime;
    }

    private void Update()
    {
        if (m_WasStarted && m_TimeFromStart < m_AnimationTime)
        {
            // Time is added before evaluating, so even the first frame moves the object.
            m_TimeFromStart += Time.deltaTime;

            // The clamp lands the last frame exactly on curve(1) when deltaTime overshoots. For
            // example, 0.52 s elapsed against 0.5 s gives 1.
            var currentTime = Mathf.Clamp01(m_TimeFromStart / m_AnimationTime);
            var animationFunction = m_AnimationCurve.Evaluate(currentTime);

            UpdateAnimation(animationFunction);
        }
    }

    private void UpdateAnimation(float animationProgress)
    {
        switch (m_AnimationType)
        {
            case EAnimationType.Move:
                UpdateAnimationMove(animationProgress);
                break;
            case EAnimationType.Zoom:
                UpdateAnimationZoom(animationProgress);
                break;
            default:
                break;
        }
    }

    private void UpdateAnimationMove(float animationProgress)
    {
        // Value per one animation
        var animationStep = m_ValueToAnimate - m_OriginalValue;

        // The curve output can leave the 0–1 range for overshooting curves. For example, with an
        // original value of (0,0,0), a target of (10,0,0) and a progress of 0.5, the result is
        // (5,0,0).
        var finalValue = m_OriginalValue + animationStep * animationProgress;
        // The object uses its world position without a parent and its local position with one, the
        // same as in SetOriginalValue.
        if (gameObject.transform.parent == null)
        {
            gameObject.transform.position = finalValue;
        }
        else
        {
            gameObject.transform.localPosition = finalValue;
        }
    }

    private void UpdateAnimationZoom(float animationProgress)
    {
        var animationStep = m_ValueToAnimate - m_OriginalValue;
        gameObject.transform.localScale = m_OriginalValue + animationStep * animationProgress;
    }

    private void SetOriginalValue()
    {
        switch (m_AnimationType)
        {
            case EAnimationType.Move:
                m_OriginalValue = gameObject.transform.parent == null ? gameObject.transform.position
                    : gameObject.transform.localPosition;
                break;
            case EAnimationType.Zoom:
                m_OriginalValue = gameObject.transform.localScale;
                break;
        }
    }

    public void StartAnimation()
    {
        m_WasStarted = true;
        m_TimeFromStart = 0f;

        SetOriginalValue();
    }

    public void StopAnimation()
    {
        m_WasStarted = false;
        m_TimeFromStart = 0f;
    }

    public void SetToFinishState()
    {
        switch (m_AnimationType)
        {
            case EAnimationType.Move:
                // An object with no parent has a local position equal to its world position, so
                // this matches UpdateAnimationMove.
                gameObject.transform.localPosition = m_ValueToAnimate;
                break;
            case EAnimationType.Zoom:
                gameObject.transform.localScale = m_ValueToAnimate;
                break;
        }
    }

    public bool WasStarted()
    {
        return m_WasStarted;
    }

    /// <summary>
    /// This is also true before starting, because the elapsed time is 0. Callers pair it with
    /// WasStarted.
    /// </summary>
    public bool IsActive()
    {
        return m_TimeFromStart < m_AnimationTime;
    }
}
