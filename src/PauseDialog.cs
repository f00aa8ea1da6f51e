/*
 * Settings dialog with music and sound switches and a close button. Initialize shows the saved
 * GameOptions and then listens for changes. Each change is written straight to GameOptions; the
 * music switch also mutes or unmutes the background music at once. WillClose takes the listeners
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings opened from home or from a level: music and sound switches (GameOptions) and close.
/// </summary>
public class PauseDialog : DialogBase<DialogContext>
{
    [SerializeField] private Toggle musicToggle;
    [SerializeField] private Toggle soundToggle;
    [SerializeField] private Button closeButton;

    public override DialogType DialogType
    {
        get { return DialogType.PauseDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // The switches show the saved options before the listeners are added.
        musicToggle.isOn = GameOptions.Instance.IsBgMusicOn;
        soundToggle.isOn = GameOptions.Instance.IsBtnSoundOn;

        musicToggle.onValueChanged.AddListener(OnMusicChanged);
        soundToggle.onValueChanged.AddListener(OnSoundChanged);
        closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        // RemoveAllListeners clears every listener on these controls, including any added outside
        // this dialog.
        musicToggle.onValueChanged.RemoveAllListeners();
        soundToggle.onValueChanged.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    void OnMusicChanged(bool isOn)
    {
        SoundHelper.PlaySound("button_click");
        GameOptions.Instance.IsBgMusicOn = isOn;
        // MuteBackgroundMusic takes the inverse of the switch, so turning music off passes true.
        MonoSingleton<AudioController>.Instance.MuteBackgroundMusic(!isOn);
    }

    void OnSoundChanged(bool isOn)
    {
        // Here the option is stored before the click sound plays, while the music switch plays its
        // click first.
        GameOptions.Instance.IsBtnSoundOn = isOn;
        SoundHelper.PlaySound("button_click");
    }

    void OnCloseClicked()
    {
        SoundHelper.PlaySound("button_click");
        Close();
    }
}
