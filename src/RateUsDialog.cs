/*
 * Rating dialog driven by a five-star slider. Moving the slider sets starCount and shows that many
 * star images. FirstUpClick then hands over to the submit dialog on five stars, or reveals the
 * submit and no-thanks buttons for one to four. Listeners are added in Initialize and removed in
 * WillClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsDialog : DialogBase<RateUsDialogContext>
{
    [SerializeField]
    private GameObject[] imageStar;

    [SerializeField]
    private Slider starSlider;

    [SerializeField]
    private Button submitButton;

    [SerializeField]
    private Button noThanksButton;

    [SerializeField]
    private Button closeButton;

    private int starCount = 0;

    private string key = null;



    public override DialogType DialogType
    {
        get { return DialogType.RateUsDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        this.key = this.dialogContext?.Key;

        UpdateRateStars();

        this.starSlider.onValueChanged.AddListener(OnStarSliderChangeValue);
        this.submitButton.onClick.AddListener(OnSubmitButtonClicked);
        this.noThanksButton.onClick.AddListener(OnNoThanksClicked);
        this.closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        this.starSlider.onValueChanged.RemoveAllListeners();
        this.submitButton.onClick.RemoveAllListeners();
        this.noThanksButton.onClick.RemoveAllListeners();
        this.closeButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    private void OnStarSliderChangeValue(float value)
    {
        // The value is scaled to 0 to 5 and rounded up, so 0 gives 0 stars, 0.01 gives 1 and 0.5
        // gives 3.
        this.starCount = Mathf.CeilToInt(value * 5);
        UpdateRateStars();
    }

    public void FirstUpClick()
    {
        // Zero stars matches neither branch, so the click does nothing.
        if (this.starCount == 5)
        {
            // The context is kept in a local so the submit dialog receives the same key.
            RateUsDialogContext context = this.dialogContext;
            this.CloseRateUsDialog();
            DialogManager.ShowDialog(DialogType.RateUsSubmitDialog, context, DialogShowOption.STACK);
            return;
        }
        else if (this.starCount < 5 && this.starCount > 0)
        {
            if (this.viewRectTransform == null)
            {
                return;
            }
            this.noThanksButton.gameObject.SetActive(true);
            this.submitButton.gameObject.SetActive(true);
        }
    }

    private void CloseRateUsDialog()
    {
        this.Close();
    }

    public void OnCloseClicked()
    {
        CloseRateUsDialog();
    }

    public void OnNoThanksClicked()
    {
        CloseRateUsDialog();
    }

    public void OnSubmitButtonClicked()
    {
        // The key is written as false only on submit; closing or declining leaves the stored value
        // unchanged.
        RecordKey();
        this.Close();
        Core.Reg.PlatformAPI.ContactUs();
    }

    private void UpdateRateStars()
    {
        if (imageStar == null)
        {
            return;
        }

        // Both loops index up to 4, so imageStar needs at least five entries. Null entries are
        // skipped.
        for (int i = 0; i < starCount; i++)
        {
            GameObject go = this.imageStar[i];
            if (go != null)
            {
                go.SetActive(true);
            }
        }

        for (int i = 4; i >= starCount; i--)
        {
            GameObject go = this.imageStar[i];
            if (go != null)
            {
                go.SetActive(false);
            }
        }
    }

    private void RecordKey()
    {
        if (!string.IsNullOrEmpty(key))
        {
            CPlayerPrefs.SetBool(key, false);
        }
    }
}
