using UnityEngine;

/// <summary>
/// Music and sound effects. Music loops on its own source and follows the BGM option; effects and
/// UI sounds are one-shots on a second source and play only while the SFX option is on.
/// </summary>
public class SoundManager : MonoSingleTon<SoundManager>
{
    public enum SOUND_EFFECT_TYPE
    {
        SLIDER = 0,
        BLOCK_SELECT,
        BLOCK_PUT_MAP,
        BLOCK_PUT_FAIL,
        BLOCK_RESET,
        BLOCK_CLEAR_EFFECT,
        HINT_USE,
        HINT_GET,
        CAST_DICE,
        OPEN_MODE_THEME,
        CLEAR_POPUP,
        THEME_CLEAR,
    }

    public enum SOUND_UI_TYPE
    {
        OK = 0,
        CANCEL,
    }

    const float c_bgm_volume = 1.0f;
    // In-game music plays quieter; SetBGMFadeVolume moves between the two over a second.
    const float c_bgm_fade_volume = 0.4f;
    const float c_bgm_fade_speed = 1.0f;
    // The clear effect rises one note per placed piece, up to its last clip.
    const int c_block_clear_effect_count = 8;

    /// <summary>
    /// The next clip of the clear effect; GameManager resets it before each run of clear effects.
    /// </summary>
    public int m_block_clear_effect_index { get; set; }

    // The first AudioSource of the object is the music's.
    AudioSource m_source_bgm;
    AudioSource m_source_effect;

    AudioClip[] m_array_clip_effect;
    AudioClip[] m_array_clip_ui;
    AudioClip[] m_array_clip_block_clear;

    bool m_is_play_bgm = false;
    float m_bgm_target_volume = c_bgm_volume;

    void Awake()
    {
        m_source_bgm = gameObject.AddComponent<AudioSource>();
        m_source_bgm.loop = true;
        m_source_bgm.clip = Resources.Load<AudioClip>("Sound/BGM");
        m_source_effect = gameObject.AddComponent<AudioSource>();

        string[] effect_names = System.Enum.GetNames(typeof(SOUND_EFFECT_TYPE));
        m_array_clip_effect = new AudioClip[effect_names.Length];
        for (int i = 0, imax = effect_names.Length; i < imax; i++)
        {
            m_array_clip_effect[i] = Resources.Load<AudioClip>("Sound/Effect/" + effect_names[i]);
        }

        string[] ui_names = System.Enum.GetNames(typeof(SOUND_UI_TYPE));
        m_array_clip_ui = new AudioClip[ui_names.Length];
        for (int i = 0, imax = ui_names.Length; i < imax; i++)
        {
            m_array_clip_ui[i] = Resources.Load<AudioClip>("Sound/UI/" + ui_names[i]);
        }

        m_array_clip_block_clear = new AudioClip[c_block_clear_effect_count];
        for (int i = 0; i < c_block_clear_effect_count; i++)
        {
            m_array_clip_block_clear[i] = Resources.Load<AudioClip>(string.Format("Sound/Effect/BLOCK_CLEAR_EFFECT_{0}", i));
        }

        Singleton<DataManager>.Instance.m_event_change_sound_onoff.AddListener(ChangeSoundOnOff);
    }

    void Update()
    {
        // Moves the music volume toward the fade target.
        float step = c_bgm_fade_speed * Time.deltaTime;
        m_source_bgm.volume = Mathf.Clamp(m_bgm_target_volume, m_source_bgm.volume - step, m_source_bgm.volume + step);
    }

    public void PlayBGM()
    {
        m_is_play_bgm = true;
        ChangeSoundOnOff();
    }

    public void SetBGMFadeVolume(bool isFade)
    {
        m_bgm_target_volume = isFade ? c_bgm_fade_volume : c_bgm_volume;
    }

    public void PlayEffectSound(SOUND_EFFECT_TYPE type)
    {
        if (!Singleton<DataManager>.Instance.isSFX_ON)
        {
            return;
        }

        AudioClip clip = m_array_clip_effect[(int)type];
        if (type == SOUND_EFFECT_TYPE.BLOCK_CLEAR_EFFECT)
        {
            clip = m_array_clip_block_clear[Mathf.Clamp(m_block_clear_effect_index, 0, c_block_clear_effect_count - 1)];
            m_block_clear_effect_index++;
        }
        m_source_effect.PlayOneShot(clip);
    }

    public void PlayUISound(SOUND_UI_TYPE type)
    {
        if (!Singleton<DataManager>.Instance.isSFX_ON)
        {
            return;
        }
        m_source_effect.PlayOneShot(m_array_clip_ui[(int)type]);
    }

    /// <summary>
    /// The options' listener: music stops and starts with the BGM option once it was started, and
    /// turning effects off cuts the one playing.
    /// </summary>
    void ChangeSoundOnOff()
    {
        if (m_is_play_bgm && Singleton<DataManager>.Instance.isBGM_ON)
        {
            if (!m_source_bgm.isPlaying)
            {
                m_source_bgm.Play();
            }
        }
        else
        {
            m_source_bgm.Stop();
        }

        if (!Singleton<DataManager>.Instance.isSFX_ON)
        {
            m_source_effect.Stop();
        }
    }
}
