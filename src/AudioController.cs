/*
 * Plays every game sound through one component: menu sounds, item sound effects and fading
 * background music. Awake finds the fader and checks the saved music names before any playback.
 * Clips come from Resources paths or from a list of cached clips set in the Inspector. The on/off
 * flags in GameOptions are read when a sound starts or music resumes; MuteSound changes the volume
 * of the whole listener.
 */
using System.Collections.Generic;
using UnityEngine;

//音乐管理 统一在这里
public class AudioController : MonoSingleton<AudioController>
{
    /// <summary>
    /// Fader that plays the music; Awake takes the AudioFade on this GameObject when none is set in
    /// the Inspector.
    /// </summary>
    [SerializeField]
    public AudioFade backgroundMusic;

    [SerializeField]
    public AudioSource soundEffect;

    [SerializeField]
    public AudioSource uiSound;

    /// <summary>
    /// Clips looked up by name through TryGetCacheAudioClip; null entries are allowed and skipped.
    /// </summary>
    [SerializeField]
    List<AudioClip> cacheAudioClips;

    public string CurrentBackgroundSound;

    protected override void Awake()
    {
        base.Awake();
        if (null == backgroundMusic)
        {
            backgroundMusic = GetComponent<AudioFade>();
        }

        // Runs after the fader lookup, so SoundConstants.BGM_HOME and BGM_GAME hold valid names
        // before anything plays music.
        InitBGM();
    }

    private void InitBGM()
    {
        // A name saved in PlayerPrefs overrides the default; with nothing saved, the default is
        // used.
        SoundConstants.BGM_HOME = PlayerPrefs.GetString(nameof(SoundConstants.BGM_HOME), SoundConstants.BGM_HOME_DEFAULT);
        SoundConstants.BGM_GAME = PlayerPrefs.GetString(nameof(SoundConstants.BGM_GAME), SoundConstants.BGM_GAME_DEFAULT);

        // A saved name with no clip under Resources/Sounds/Music is replaced by the default, and
        // the default is saved back so the check passes on the next run.
        if (!CheckBackgroundMusicIsExist(SoundConstants.BGM_HOME))
        {
            SoundConstants.BGM_HOME = SoundConstants.BGM_HOME_DEFAULT;
            PlayerPrefs.SetString(nameof(SoundConstants.BGM_HOME), SoundConstants.BGM_HOME_DEFAULT);
        }

        if (!CheckBackgroundMusicIsExist(SoundConstants.BGM_GAME))
        {
            SoundConstants.BGM_GAME = SoundConstants.BGM_GAME_DEFAULT;
            PlayerPrefs.SetString(nameof(SoundConstants.BGM_GAME), SoundConstants.BGM_GAME_DEFAULT);
        }
    }

    /// <summary>
    /// Loads the asset only to see whether it exists, then unloads it at once so the check holds no
    /// memory.
    /// </summary>
    private bool CheckBackgroundMusicIsExist(string name)
    {
        var clip = Resources.Load($"Sounds/Music/{name}");
        if (clip == null)
        {
            return false;
        }

        Resources.UnloadAsset(clip);
        return true;
    }

    public bool TryGetCacheAudioClip(string name, out AudioClip clip)
    {
        // Returns the first non-null clip whose name matches exactly; false and a null clip when
        // none does.
        clip = cacheAudioClips.Find(x => x != null && x.name == name);
        return null != clip;
    }

    //播放按钮音效
    public void PlaySound(string path)
    {
        var clip = Resources.Load<AudioClip>(path);
        PlaySound(clip);
    }

    public void PlaySound(AudioClip clip)
    {
        // Nothing plays when the button-sound option is off.
        if (GameOptions.Instance.IsBtnSoundOn)
        {
            uiSound.PlayOneShot(clip);
        }
    }

    public void PlaySoundEffect(string path)
    {
        var clip = Resources.Load<AudioClip>(path);
        PlaySoundEffect(clip);
    }

    //播放物品音效
    public void PlaySoundEffect(AudioClip clip)
    {
        // This channel is gated by the same IsBtnSoundOn flag as the menu sounds.
        if (GameOptions.Instance.IsBtnSoundOn)
        {
            soundEffect.PlayOneShot(clip);
        }
    }

    public void StopSoundEffect()
    {
        soundEffect.Stop();
    }

    public void PauseSoundEffect()
    {
        soundEffect.Pause();
    }

    public void ResumeSoundEffect()
    {
        soundEffect.UnPause();
    }

    /// <summary>
    /// Sets AudioListener.volume, so it silences or restores every source at once, music included.
    /// </summary>
    public void MuteSound(bool muted)
    {
        if (muted)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
    }

    //播放环境音效
    public void PlayBackgroundMusic(string path, float soundValue, bool isFadeIn = true)
    {
        MuteBackgroundMusic(!GameOptions.Instance.IsBgMusicOn);
        AudioClip clip = Resources.Load<AudioClip>(path);
        PlayBackgroundMusic(clip, soundValue, isFadeIn);
    }

    public void PlayBackgroundMusic(AudioClip clip, float soundValue, bool isFadeIn = true)
    {
        // Brings the fader's mute state in line with the music option before playback, so a
        // disabled option starts the clip silent instead of skipping it.
        MuteBackgroundMusic(!GameOptions.Instance.IsBgMusicOn);
        // Target volume must be set before the fade starts, because FadeByClip and PlayWithoutFade
        // are not given a volume.
        backgroundMusic.soundVolume = soundValue;
        if (isFadeIn)
        {
            backgroundMusic.FadeByClip(clip, AudioFade.defaultFadeTime, DG.Tweening.Ease.Linear);
        }
        else
        {
            backgroundMusic.PlayWithoutFade(clip);
        }
    }

    /// <summary>
    /// Sets a new target volume and fades the current clip toward it. Down and Up run the same
    /// steps; only the volume passed in tells them apart.
    /// </summary>
    public void BackgroundMusicFadeDown(float volume)
    {
        if (backgroundMusic != null)
        {
            backgroundMusic.soundVolume = volume;
            backgroundMusic.FadeOnly(AudioFade.defaultFadeTime, DG.Tweening.Ease.Linear);
        }
    }

    public void BackgroundMusicFadeUp(float volume)
    {
        if (backgroundMusic != null)
        {
            backgroundMusic.soundVolume = volume;
            backgroundMusic.FadeOnly(AudioFade.defaultFadeTime, DG.Tweening.Ease.Linear);
        }
    }

    public void StopBackgroundMusic()
    {
        if (backgroundMusic != null)
        {
            backgroundMusic.Stop();
        }
    }

    public void PauseBackgroundMusic()
    {
        backgroundMusic.Pause();
    }

    public void ResumeBackgroundMusic()
    {
        // Pausing always works, but resuming is skipped while the music option is off.
        if (GameOptions.Instance.IsBgMusicOn)
        {
            backgroundMusic.Resume();
        }
    }

    public void MuteBackgroundMusic(bool muted)
    {
        // Assigns IsMute only when the value changes.
        if (muted != backgroundMusic.IsMute)
        {
            backgroundMusic.IsMute = muted;
        }
    }
}
