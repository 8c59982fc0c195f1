/*
 * Plays a tutorial step as a sequence of parts, each with an optional sound, animations and text
 * shown for m_Duration seconds. Prepare shows the tutorial panel and starts the first part. Update
 * calls Skip when a part's time runs out, and after the last part the step stops with an animated
 * hide and raises OnFinished. Pause freezes the timer and silences the part, UnPause resumes it,
 * and Stop ends the step at any point.
 */
using System;
using UnityEngine;

public class CTutorialStep : MonoBehaviour
{
    [Serializable]
    public class Part
    {
        public AudioSource m_Sound;
        public CTutorialAnimation[] m_Animations = new CTutorialAnimation[0];
        public string m_Text;
        public float m_Duration = 5f;
    }

    public CTutorial m_Tutorial;
    public Part[] m_Parts;
    public Vector3 m_TextOffset = new Vector3(0f, 60f, 0f);
    public Vector2 m_TextSize = new Vector2(600f, 300f);

    public Func<bool> m_ConditionToSkip;
    public Func<bool> m_ConditionToPlay;

    public event Action OnFinished;

    private int m_PartIndex;
    private float m_PartTime;
    private bool m_IsPlaying;
    private bool m_IsPaused;

    private void Update()
    {
        if (m_IsPlaying && !m_IsPaused)
        {
            m_PartTime += Time.deltaTime;
            if (m_PartTime >= m_Parts[m_PartIndex].m_Duration)
                Skip();
        }
    }

    private void OnGUI()
    {
        // Text is drawn only while a part is running unpaused.
        if (m_IsPlaying && !m_IsPaused && !string.IsNullOrEmpty(m_Parts[m_PartIndex].m_Text))
        {
            Rect rect = Utils.GetRect(m_Tutorial.transform.position + m_TextOffset, m_TextSize);
            GUI.Label(rect, m_Parts[m_PartIndex].m_Text, m_Tutorial.m_TextGuiStyle);
        }
    }

    public void Prepare()
    {
        m_Tutorial.m_ShowHideAnimator.Show();
        m_Tutorial.SetButtonsEnabled(true);

        m_IsPlaying = true;
        m_IsPaused = false;
        m_PartIndex = 0;
        // m_Parts must hold at least one part, since parts are read by index.
        PlayPart();
    }

    public void Skip()
    {
        // A stopped step ignores Skip, so OnFinished is raised only once per run.
        if (!m_IsPlaying)
            return;

        if (m_PartIndex + 1 < m_Parts.Length)
        {
            StopPart();
            m_PartIndex++;
            PlayPart();
        }
        else
        {
            Stop(false);
            if (OnFinished != null)
                OnFinished();
        }
    }

    public void Stop(bool isSet)
    {
        if (!m_IsPlaying)
            return;

        StopPart();
        m_IsPlaying = false;
        m_IsPaused = false;
        m_Tutorial.m_ShowHideAnimator.Hide(isSet);
        m_Tutorial.SetButtonsEnabled(false);
    }

    public void Pause()
    {
        if (m_IsPlaying && !m_IsPaused)
        {
            m_IsPaused = true;
            StopPart();
        }
    }

    // The part held by Pause plays again from its start; a stopped step plays again
    public void UnPause()
    {
        if (!m_IsPlaying)
        {
            Prepare();
        }
        else if (m_IsPaused)
        {
            m_IsPaused = false;
            PlayPart();
        }
    }

    private void PlayPart()
    {
        Part part = m_Parts[m_PartIndex];
        // Resetting the timer here is what makes a resumed part start over.
        m_PartTime = 0f;

        if (part.m_Sound != null)
            part.m_Sound.Play();

        foreach (CTutorialAnimation animation in part.m_Animations)
        {
            // Turning each animation object off and then on re-enables it even if it was still
            // active.
            animation.gameObject.SetActive(false);
            animation.gameObject.SetActive(true);
        }
    }

    private void StopPart()
    {
        Part part = m_Parts[m_PartIndex];

        if (part.m_Sound != null)
            part.m_Sound.Stop();

        foreach (CTutorialAnimation animation in part.m_Animations)
            animation.gameObject.SetActive(false);
    }
}
