/*
 * Runs a set of CAnimation components on one shared clock. StartAnimations sets the clock to minus
 * the delay, and each Update advances it and starts any animation whose m_StartTime has been
 * reached. OnAnimationCompleted is raised once every animation has both started and finished. The
 * class can also jump the transform to its final state, or restore the position and scale captured
 * at the last start.
 */
using System;
using UnityEngine;

public class CAnimator : MonoBehaviour
{
    public CAnimation[] m_Animations;

    private float m_TimeFromStart = 0f;

    private bool m_IsRunning = false;

    private Vector3 m_OriginalPosition;
    private Vector3 m_OriginalScale;

    public event Action OnAnimationCompleted;

    private void Awake()
    {
        // The transform is captured here too, so ResetToOriginalValues works before any start.
        m_OriginalPosition = gameObject.transform.localPosition;
        m_OriginalScale = gameObject.transform.localScale;
    }

    private void Update()
    {
        if (m_IsRunning)
        {
            m_TimeFromStart += Time.deltaTime;

            // This is set while any animation is still running or not yet started. If it is still
            // false after the loop, the whole set is done.
            bool animationCompleted = false;

            foreach (var animation in m_Animations)
            {
                // The WasStarted check keeps the animation from restarting every frame, since
                // StartAnimation resets its elapsed time.
                if (m_TimeFromStart >= animation.m_StartTime && !animation.WasStarted())
                {
                    animation.StartAnimation();
                }

                if (animation.IsActive() || !animation.WasStarted())
                {
                    animationCompleted = true;
                }
            }

            if (!animationCompleted)
            {
                m_IsRunning = false;
                if (OnAnimationCompleted != null)
                {
                    OnAnimationCompleted();
                }
            }
        }
    }

    /// <summary>
    /// This doesn't clear the animations' started flags, so call StopAnimations before running the
    /// set again. Otherwise the animations that already ran count as finished, and the run
    /// completes on its first frame.
    /// </summary>
    public void StartAnimations(float delay = 0)
    {
        m_OriginalPosition = gameObject.transform.localPosition;
        m_OriginalScale = gameObject.transform.localScale;

        // The clock starts negative. With a delay of 0.5, an animation whose start time is 0
        // begins after about 0.5 s.
        m_TimeFromStart = -delay;
        m_IsRunning = true;
    }

    public void StopAnimations()
    {
        foreach (var animation in m_Animations)
        {
            animation.StopAnimation();
        }
        m_IsRunning = false;
    }

    public void SetToFinishState()
    {
        // For each property, the animation with the latest end time holds the final value; on a
        // tie, the first one found is kept.
        CAnimation lastAnimationMove = null;
        CAnimation lastAnimationZoom = null;

        foreach (var animation in m_Animations)
        {
            switch (animation.m_AnimationType)
            {
                case EAnimationType.Move:
                    if (lastAnimationMove == null || lastAnimationMove.m_EndTime < animation.m_EndTime)
                        lastAnimationMove = animation;
                    break;
                case EAnimationType.Zoom:
                    if (lastAnimationZoom == null || lastAnimationZoom.m_EndTime < animation.m_EndTime)
                        lastAnimationZoom = animation;
                    break;
            }
        }

        if (lastAnimationMove != null)
            lastAnimationMove.SetToFinishState();

        if (lastAnimationZoom != null)
            lastAnimationZoom.SetToFinishState();
    }

    public void ResetToOriginalValues()
    {
        gameObject.transform.localPosition = m_OriginalPosition;
        gameObject.transform.localScale = m_OriginalScale;
    }

    public bool IsRunning()
    {
        return m_IsRunning;
    }

    void OnDestroy()
    {
        // Subscribers are dropped so that they are not kept referenced after destroy.
        OnAnimationCompleted = null;
    }
}
