/*
 * Keeps a button's enabled state in step with a show/hide animation. Reset hides it at once
 * instead of animating.
 */
using UnityEngine;

public class CShoulder : MonoBehaviour
{
    public CGuiButton m_Button;
    public CShowHideAnimator m_ShowHideAnimator;

    public void Show()
    {
        m_Button.SetEnabled(true);
        m_ShowHideAnimator.Show();
    }

    public void Hide()
    {
        m_Button.SetEnabled(false);
        m_ShowHideAnimator.Hide();
    }

    public void Reset()
    {
        m_Button.SetEnabled(false);
        m_ShowHideAnimator.Hide(true);
    }
}
