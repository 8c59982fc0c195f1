/*
 * Button that on release plays its select sound once, if one is set, then raises OnClick.
 */
using System;

public class CGuiButton : CGuiControl
{
    public event Action OnClick;

    protected override void HandleReleased()
    {
        if (m_SoundSelect != null)
        {
            m_SoundSelect.PlayOneShot(m_SoundSelect.clip);
        }

        if (OnClick != null)
        {
            OnClick();
        }
    }
}
