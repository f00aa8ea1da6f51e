/*
 * Lazily created singleton holding the background-music and button-sound switches. The private
 * constructor loads both from CPlayerPrefs with a default of on, and each setter writes its pref
 * only when the value changes.
 */
using UnityEngine;

/// <summary>
/// 游戏设置
/// </summary>
public class GameOptions
{
    /// <summary>
    /// 单例
    /// </summary>
    private static GameOptions instance;

    public static GameOptions Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameOptions();
            }
            return instance;
        }
    }

    /// <summary>
    /// 背景音乐开关
    /// </summary>
    private bool _isBgMusicOn;

    public bool IsBgMusicOn
    {
        get { return _isBgMusicOn; }
        set
        {
            // Skipping equal values avoids rewriting the pref on every assignment.
            if (_isBgMusicOn != value)
            {
                _isBgMusicOn = value;
                CPlayerPrefs.SetBool("options_bg_music_on", _isBgMusicOn);
            }
        }
    }

    /// <summary>
    /// 按钮音效开关
    /// </summary>
    private bool _isBtnSoundOn;

    public bool IsBtnSoundOn
    {
        get { return _isBtnSoundOn; }
        set
        {
            if (_isBtnSoundOn != value)
            {
                _isBtnSoundOn = value;
                CPlayerPrefs.SetBool("options_button_sound_on", _isBtnSoundOn);
            }
        }
    }

    /// <summary>
    /// 通知开关
    /// </summary>
    private bool isNotificationOn;

    /// <summary>
    /// 设置是否开启震动
    /// </summary>
    private bool _isHapticOn;

    /// <summary>
    /// 设置声音开关
    /// </summary>
    public void ToggleSound()
    {
        // Flips each switch on its own, so mismatched switches stay mismatched: music on with
        // sound off becomes music off with sound on.
        IsBgMusicOn = !_isBgMusicOn;
        IsBtnSoundOn = !_isBtnSoundOn;
    }

    private GameOptions()
    {
        _isBgMusicOn = CPlayerPrefs.GetBool("options_bg_music_on", true);
        _isBtnSoundOn = CPlayerPrefs.GetBool("options_button_sound_on", true);
    }
}
