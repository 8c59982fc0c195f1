/*
 * Shows a career summary panel with animated percent and score counters and a progress bar.
 * ShowPanel stores the values and starts the show animator, and the counters get those values only
 * when that animation completes. Each frame, Update plays the counter sound while either counter
 * is active and stops it once both are idle. Disabling the panel also stops the sound.
 */
using UnityEngine;

public class CCareerInfoPanel : MonoBehaviour
{
    public CNumberAnimation m_Percents;
    public CNumberAnimation m_Score;
    public CProgressBar m_Progress;
    public CGuiButton m_EraseButton;

    public CAnimator m_ShowAnimator;
    public CAnimator m_HideAnimator;

    private bool m_IsActive = false;

    private int m_ScoreToSet;
    private int m_PercentToSet;

    private void Start()
    {
        m_ShowAnimator.OnAnimationCompleted += OnShowAnimationCompleted;
        m_Percents.OnUpdated += UpdateProgress;
        // Handling both events keeps the bar in step while the number counts and at its final
        // value.
        m_Percents.OnFinished += UpdateProgress;
    }

    private void UpdateProgress()
    {
        // The counter runs in percent, so dividing by 100 turns 45 into 0.45 for the bar.
        var percents = m_Percents.GetNumber()/100f;
        m_Progress.SetProgressValue(percents);
    }

    private void OnDisable()
    {
        StopCounterSound();
    }

    private void OnShowAnimationCompleted()
    {
        Set(m_ScoreToSet, m_PercentToSet);
    }

    void Update()
    {
        if (m_Percents.IsActive() || m_Score.IsActive())
        {
            // The isPlaying checks in these helpers stop the sound from being restarted on every
            // frame.
            PlayCounterSound();
        }
        else
        {
            StopCounterSound();
        }
    }

    public void ShowPanel(int score, int percent)
    {
        m_ScoreToSet = score;
        m_PercentToSet = percent;

        StopAnimations();
        m_ShowAnimator.StartAnimations();
        // The panel counts as active right away, before the show animation finishes.
        m_IsActive = true;
    }

    public void HidePanel()
    {
        StopAnimations();
        m_HideAnimator.StartAnimations();
        m_IsActive = false;
    }

    public bool IsActive()
    {
        return m_IsActive;
    }

    public void StopAnimations()
    {
        m_ShowAnimator.StopAnimations();
        m_HideAnimator.StopAnimations();
    }

    /// <summary>
    /// Calling Set directly applies the values at once, without waiting for the show animation.
    /// </summary>
    public void Set(int score, int percent)
    {
        m_Percents.SetNumber(percent, false);
        m_Score.SetNumber(score, false);
    }

    private void PlayCounterSound()
    {
        if (!CAudioManager.Instance.m_Career_ScoreCounter.isPlaying)
        {
            CAudioManager.Instance.m_Career_ScoreCounter.Play();
        }
    }

    private void StopCounterSound()
    {
        if (CAudioManager.Instance.m_Career_ScoreCounter.isPlaying)
        {
            CAudioManager.Instance.m_Career_ScoreCounter.Stop();
        }
    }
}
