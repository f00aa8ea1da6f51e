/*
 * Plays background audio on two AudioSources and fades their volume with DOTween. CrossFade swaps
 * which source is main and starts the new clip there, while the previous one fades to
 * auxiliaryAudioVolume. FadeByClip and FadeOnly raise the main source to soundVolume, while
 * PlayWithoutFade and Stop skip fading. Every fade path shares isFading and the two sequences, and
 * resets them before building a new tween.
 */
using DG.Tweening;
using UnityEngine;

public class AudioFade : MonoBehaviour
{
    /// <summary>
    /// 声音大小
    /// </summary>
    public float soundVolume = 1f;

    public AudioSource mainAudio;
    public AudioSource auxiliaryAudio;

    public float auxiliaryAudioVolume;

    /// <summary>
    /// 声音是否循环
    /// </summary>
    public bool loop = true;

    /// <summary>
    /// 默认淡入时间
    /// </summary>
    public const float defaultFadeTime = 0.25f;

    private bool isFading;
    private Sequence fadeSeq;
    private Sequence crossFadeSeq;

    private void Awake()
    {
        // Lets this source keep playing while AudioListener is paused, and ignore
        // AudioListener.volume.
        mainAudio.ignoreListenerPause = true;
        mainAudio.ignoreListenerVolume = true;
        mainAudio.loop = loop;

        fadeSeq = DOTween.Sequence();
        crossFadeSeq = DOTween.Sequence();
    }

    public void CrossFade(AudioClip clip, float mainFadeTime = defaultFadeTime, float auxiliaryFadeTime = defaultFadeTime, Ease mainFadeEase = Ease.Linear, Ease auxiliaryFadeEase = Ease.Linear)
    {
        isFading = true;
        ResetFadeSequence();

        // Copies the current volume so the outgoing track fades from where it is, then swaps
        // references so the old main becomes auxiliary. Example with soundVolume 1 and
        // auxiliaryAudioVolume 0: the new clip rises from 0 to 1 while the old one falls from 1 to
        // 0, each over 0.25 s.
        auxiliaryAudio.volume = mainAudio.volume;
        var t = auxiliaryAudio;
        auxiliaryAudio = mainAudio;
        mainAudio = t;

        mainAudio.volume = 0;
        mainAudio.clip = clip;
        mainAudio.Play();

        crossFadeSeq.Append(mainAudio.DOFade(soundVolume, mainFadeTime))
            .SetEase(mainFadeEase);
        crossFadeSeq.Join(auxiliaryAudio.DOFade(auxiliaryAudioVolume, auxiliaryFadeTime))
            .SetEase(auxiliaryFadeEase);
        crossFadeSeq.OnComplete(() =>
        {
            isFading = false;
        });
    }

    public void FadeByClip(AudioClip clip, float time = defaultFadeTime, Ease ease = Ease.Linear)
    {
        // ResetFadeSequence kills with Kill(false), which skips completion, so OnComplete never
        // clears isFading; callers clear it by hand.
        if (isFading)
        {
            ResetFadeSequence();
            isFading = false;
        }

        mainAudio.clip = clip;
        mainAudio.volume = 0f;
        mainAudio.Play();

        DoFade(time, ease);
    }

    public void FadeOnly(float time = defaultFadeTime, Ease ease = Ease.Linear)
    {
        if (mainAudio.clip != null)
        {
            DoFade(time, ease);
        }
    }

    public void PlayWithoutFade(AudioClip clip)
    {
        mainAudio.clip = clip;
        mainAudio.volume = soundVolume;
        mainAudio.Play();
    }

    private void DoFade(float time = defaultFadeTime, Ease ease = Ease.Linear)
    {
        ResetFadeSequence();
        isFading = true;
        fadeSeq.Append(mainAudio.DOFade(soundVolume, time))
            .SetEase(ease);
        fadeSeq.OnComplete(() =>
        {
            isFading = false;
        });
    }

    public void Stop()
    {
        if (isFading)
        {
            ResetFadeSequence();
            isFading = false;
        }

        mainAudio.Stop();
        // Restores full volume so a later Play starts audible rather than at a faded level.
        mainAudio.volume = soundVolume;
    }

    public void StopAuxiliaryAudio()
    {
        auxiliaryAudio.Stop();
        auxiliaryAudio.volume = 0;
    }

    public void Pause()
    {
        mainAudio.Pause();
    }

    public void Resume()
    {
        mainAudio.UnPause();
    }

    public bool IsMute
    {
        get { return mainAudio.mute; }
        set { mainAudio.mute = value; }
    }

    private void ResetFadeSequence()
    {
        // Killed DOTween sequences cannot be reused, so fresh empty ones are created for the next
        // fade.
        fadeSeq.Kill(false);
        fadeSeq = null;
        fadeSeq = DOTween.Sequence();

        crossFadeSeq.Kill(false);
        crossFadeSeq = null;
        crossFadeSeq = DOTween.Sequence();
    }
}
