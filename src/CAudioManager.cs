/*
 * Holds the game's sound effect and music AudioSources in two lists. Each source is scaled by a
 * user volume factor relative to the volume it had at Awake. Awake makes this the static Instance,
 * builds both lists and records each source's starting volume keyed by clip name. SetSfxVolume and
 * SetMusicVolume then set each volume to the stored original times the factor. Load and Save move
 * both factors to and from the saved settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class CAudioManager : MonoBehaviour
{
    public AudioSource m_Level_GreenBulb;
    public AudioSource m_Level_YellowBulb;

    public AudioSource m_Level_Lightning1;
    public AudioSource m_Level_Gong;
    public AudioSource m_Level_TimeCounter;
    public AudioSource m_Level_ScoreCounter;
    public AudioSource m_Level_PinchMove;
    public AudioSource m_Level_RowEvaluation;
    public AudioSource m_Level_Engine;

    public AudioSource m_MainMenu_LampMove;
    public AudioSource m_MainMenu_LampBlink;
    public AudioSource m_MainMenu_DoorSlide;
    public AudioSource m_MainMenu_Rain;

    public AudioSource m_Career_BulbClick;
    public AudioSource m_Career_Fanfare;
    public AudioSource m_Career_ScoreCounter;

    public AudioSource m_Shared_Steam;
    public AudioSource m_Shared_ButtonClick;
    public AudioSource m_Shared_Paws;
    public AudioSource m_Shared_Handle;

    public AudioSource m_Tutorial_1;
    public AudioSource m_Tutorial_2;
    public AudioSource m_Tutorial_3;
    public AudioSource m_Tutorial_4;
    public AudioSource m_Tutorial_5;
    public AudioSource m_Tutorial_7;

    public AudioSource m_MainMenu_Music_Theme;
    public AudioSource m_MainMenu_Music_PauseTheme;
    public AudioSource m_Level_Music_Ambient;
    public AudioSource m_Level_Music_ScoreTheme;

    private List<AudioSource> m_SfxAudioSources;
    private List<AudioSource> m_MusicAudioSources; 

    private float m_SfxVolume = 1f;
    private float m_MusicVolume = 1f;

    private Dictionary<string, float> m_OriginalVolumes; 

    /// <summary>
    /// The last instance to run Awake wins.
    /// </summary>
    public static CAudioManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.Log("Error");
        }
        // An existing instance is replaced after the log, not kept.
        Instance = this;

        InitSfx();
        InitMusic();

        InitOriginalVolumes();
    }

    private void InitSfx()
    {
        m_SfxAudioSources = new List<AudioSource>();

        m_SfxAudioSources.Add(m_Career_BulbClick);
        m_SfxAudioSources.Add(m_Career_Fanfare); 
        m_SfxAudioSources.Add(m_Career_ScoreCounter);

        m_SfxAudioSources.Add(m_Level_Gong);
        m_SfxAudioSources.Add(m_Level_GreenBulb);
        m_SfxAudioSources.Add(m_Level_Lightning1);
        m_SfxAudioSources.Add(m_Level_PinchMove);
        m_SfxAudioSources.Add(m_Level_RowEvaluation);
        m_SfxAudioSources.Add(m_Level_ScoreCounter);
        m_SfxAudioSources.Add(m_Level_TimeCounter);
        m_SfxAudioSources.Add(m_Level_YellowBulb);
        m_SfxAudioSources.Add(m_Level_Engine);

        m_SfxAudioSources.Add(m_MainMenu_LampBlink);
        m_SfxAudioSources.Add(m_MainMenu_LampMove);
        m_SfxAudioSources.Add(m_MainMenu_DoorSlide);
        m_SfxAudioSources.Add(m_MainMenu_Rain);

        m_SfxAudioSources.Add(m_Shared_Steam);
        m_SfxAudioSources.Add(m_Shared_ButtonClick);
        m_SfxAudioSources.Add(m_Shared_Paws);
        m_SfxAudioSources.Add(m_Shared_Handle);

        m_SfxAudioSources.Add(m_Tutorial_1);
        m_SfxAudioSources.Add(m_Tutorial_2);
        m_SfxAudioSources.Add(m_Tutorial_3);
        m_SfxAudioSources.Add(m_Tutorial_4);
        m_SfxAudioSources.Add(m_Tutorial_5);
        m_SfxAudioSources.Add(m_Tutorial_7);
    }

    private void InitMusic()
    {
        m_MusicAudioSources = new List<AudioSource>();

        m_MusicAudioSources.Add(m_Level_Music_Ambient);
        m_MusicAudioSources.Add(m_Level_Music_ScoreTheme);
        m_MusicAudioSources.Add(m_MainMenu_Music_Theme);
        m_MusicAudioSources.Add(m_MainMenu_Music_PauseTheme);
    }

    private void InitOriginalVolumes()
    {
        m_OriginalVolumes = new Dictionary<string, float>();
        foreach (var source in m_SfxAudioSources)
        {
            // Volumes are keyed by clip name, so sources that share a clip name share one entry
            // and the last one read wins. Every listed field must reference a source that has a
            // clip, or this throws.
            m_OriginalVolumes[source.clip.name] = source.volume;
        }

        foreach (var source in m_MusicAudioSources)
        {
            m_OriginalVolumes[source.clip.name] = source.volume;
        }
    }

    void Update()
    {
        // remove destroyed sounds
        for (int i = m_SfxAudioSources.Count - 1; i >= 0; i--)
        {
            if (m_SfxAudioSources[i] == null)
            {
                m_SfxAudioSources.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The source's clip name must already have been recorded in Awake, or the next SetSfxVolume
    /// throws KeyNotFoundException. The current factor reaches this source only on the next
    /// SetSfxVolume call.
    /// </summary>
    public void AddInstantiateSfx(AudioSource sfx)
    {
        m_SfxAudioSources.Add(sfx);
    }

    public float GetSfxVolume()
    {
        return m_SfxVolume;
    }

    public float GetMusicVolume()
    {
        return m_MusicVolume;
    }

    public void SetSfxVolume(float volume)
    {
        m_SfxVolume = volume;
        foreach (var source in m_SfxAudioSources)
        {
            // Scaling always starts from the stored original, so repeated calls don't compound.
            // For example, an original of 0.8 with a factor of 0.5 gives 0.4.
            source.volume = m_OriginalVolumes[source.clip.name]*m_SfxVolume;
        }
    }

    public void SetMusicVolume(float volume)
    {
        m_MusicVolume = volume;
        foreach (var musicAudioSource in m_MusicAudioSources)
        {
            // The music list isn't pruned, so every music source must outlive this manager.
            musicAudioSource.volume = m_OriginalVolumes[musicAudioSource.clip.name]*m_MusicVolume;
        }
    }

    public void PlayMusic(AudioSource music)
    {
        // A track that is already playing is left alone, not restarted. Otherwise every listed
        // music source is stopped first.
        if (!music.isPlaying)
        {
            foreach (var source in m_MusicAudioSources)
            {
                source.Stop();
            }
            music.Play();
        }
    }

    public void Load(SavedGame.SavedGameSettings settings)
    {
        SetMusicVolume(settings.MusicVolume);
        SetSfxVolume(settings.SfxVolume);
    }

    public void Save(SavedGame.SavedGameSettings settings)
    {
        settings.MusicVolume = m_MusicVolume;
        settings.SfxVolume = m_SfxVolume;
    }
}
