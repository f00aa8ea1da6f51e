/*
 * Second step of the rating flow, asking the player to rate five stars. Submit writes the context
 * key as false, closes the dialog, then calls the platform's RateUs. Close and no-thanks only
 * close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsSubmitDialog : DialogBase<RateUsDialogContext>
{
    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Button submitButton;

    [SerializeField]
    private Button noThanksButton;

    [SerializeField]
    private Button closeButton;

    private string key = null;



    public override DialogType DialogType
    {
        get { return DialogType.RateUsSubmitDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        this.key = this.dialogContext?.Key;
        // The text is fixed here and does not come from the context.
        this.descriptionText.text = "Rate 5 Stars in Google Play?";
        this.submitButton.onClick.AddListener(OnSubmitButtonClicked);
        this.noThanksButton.onClick.AddListener(OnNoThanksClicked);
        this.closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        this.submitButton.onClick.RemoveAllListeners();
        this.noThanksButton.onClick.RemoveAllListeners();
        this.closeButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    public void OnSubmitButtonClicked()
    {
        RecordKey();
        this.Close();
        Core.Reg.PlatformAPI.RateUs();
    }

    public void OnCloseClicked()
    {
        this.Close();
    }

    public void OnNoThanksClicked()
    {
        this.Close();
    }

    private void RecordKey()
    {
        if (!string.IsNullOrEmpty(key))
        {
            // An empty or missing key skips the write.
            CPlayerPrefs.SetBool(key, false);
        }
    }
}
