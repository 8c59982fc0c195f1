/*
 * Switches between a show animator and a hide animator and records the state asked for last; the
 * initial state is Hide.
 */
using UnityEngine;

public class CShowHideAnimator : MonoBehaviour
{
    public enum EState
    {
        Show,
        Hide
    }

    public CAnimator m_ShowAnimator;
    public CAnimator m_HideAnimator;

    private EState m_State = EState.Hide;

    public void Show(bool isSet = false)
    {
        Set(EState.Show, m_ShowAnimator, m_HideAnimator, isSet);
    }

    public void Hide(bool isSet = false)
    {
        Set(EState.Hide, m_HideAnimator, m_ShowAnimator, isSet);
    }

    public EState GetState()
    {
        return m_State;
    }

    private void Set(EState state, CAnimator animator, CAnimator otherAnimator, bool isSet)
    {
        m_State = state;
        // Both animators are stopped first, so an interrupted show or hide never runs beside the
        // new one. isSet jumps straight to the end state.
        otherAnimator.StopAnimations();
        animator.StopAnimations();

        if (isSet)
        {
            animator.SetToFinishState();
        }
        else
        {
            animator.StartAnimations();
        }
    }
}
