/*
 * Forwards volume changes from the two sliders straight to CAudioManager.Instance, so the manager
 * must exist before either slider reports a change.
 */
using UnityEngine;

public class CAudioSetting : MonoBehaviour
{
    public CAudioVolumeSetting m_MusicVolume;
    public CAudioVolumeSetting m_SfxVolume;

    private void Start()
    {
        m_MusicVolume.OnVolumeChanged += HandleM_MusicVolumeOnVolumeChanged;
        m_SfxVolume.OnVolumeChanged += HandleM_SfxVolumeOnVolumeChanged;
    }

    private void HandleM_SfxVolumeOnVolumeChanged(float volume)
    {
        CAudioManager.Instance.SetSfxVolume(volume);
    }

    private void HandleM_MusicVolumeOnVolumeChanged(float volume)
    {
        CAudioManager.Instance.SetMusicVolume(volume);
    }
}
