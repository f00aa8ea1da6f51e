/*
 * A dialog that shows step-by-step hint pages for a level, each page being a picture and a
 * message. A level's hints are locked until bought with coins, and the purchase is saved in a
 * "hint_progress" preference. A rewarded video grants 15 coins. Initialize resolves the level,
 * loads its hint data, reads the saved progress, wires the buttons and ad events, builds one item
 * per step and shows page 1. Prev and Next move between pages through ChangePage. WillClose
 * removes the ad listeners and the button listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HintDialogContext : DialogContext
{
    public int CurrentLevel;

    public HintDialogContext(int currentLevel) : base(null)
    {
        this.CurrentLevel = currentLevel;
    }
}
public class HintDialog : DialogBase<HintDialogContext>
{
    [SerializeField] private HintDialogItem _itemPre = null;
    [SerializeField] private RectTransform itemParent = null;
    [SerializeField] private Button closeBtn = null;
    [SerializeField] private Button nextStepBtn = null;
    [SerializeField] private Button lastStepBtn = null;
    [SerializeField] private Texture defaultTexture = null;
    [SerializeField] private CanvasGroup NotOwned = null;
    [SerializeField] private CanvasGroup ItemParent = null;
    [SerializeField] private Button buyHintBtn = null;
    [SerializeField] private Text hintPriceText = null;

    [Header("Ad")]
    private bool isVideoRewarded = false;
    [SerializeField] private Button videoButton = null;
    [SerializeField] private GameObject videoIcon = null;
    [SerializeField] private GameObject videoLoading = null;

    private List<HintDialogItem> items;
    private HintVO hintVO;
    private int currentLevel;
    /// <summary>
    /// 1-based index of the visible page; 0 means no page has been shown yet.
    /// </summary>
    private int currentStep;
    /// <summary>
    /// Saved unlock value for this level; 0 means locked, and after a purchase it is the step
    /// count.
    /// </summary>
    private int unlockStep;
    private int hintPrice;

    private const int adFreeCoins = 15;

    public override DialogType DialogType
    {
        get { return DialogType.HintDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        SendReport("show");
        // With a null context, the level comes from GameData instead of the context.
        if (context == null)
        {
            currentLevel = GameData.GetCurrentLevel();
        }
        else
        {
            currentLevel = dialogContext.CurrentLevel;
        }
        hintVO = HintManager.Instance.GetVO(currentLevel);
        hintPrice = hintVO.Price;

        hintPriceText.text = hintPrice.ToString();

        unlockStep = CheckUnlockHint();

        AddEvents();
        InitItems();
        InitAdInfo();
        ChangePage(1);
    }

    protected override void WillClose()
    {
        AppRewardAd.AddCoins.OnVideoLoaded.RemoveListener(OnVideoLoaded);
        AppRewardAd.AddCoins.OnVideoRewarded.RemoveListener(OnVideoRewarded);
        AppRewardAd.AddCoins.OnVideoClosed.RemoveListener(OnVideoClosed);
        base.WillClose();
        RemoveEvents();
    }
    private void AddEvents()
    {
        closeBtn.onClick.AddListener(OnClickCloseBtn);
        nextStepBtn.onClick.AddListener(OnClickNextBtn);
        lastStepBtn.onClick.AddListener(OnClickLastBtn);
        buyHintBtn.onClick.AddListener(OnClickBuyBtn);
        videoButton.onClick.AddListener(OnVideoClick);
    }

    private void RemoveEvents()
    {
        closeBtn.onClick.RemoveAllListeners();
        nextStepBtn.onClick.RemoveAllListeners();
        lastStepBtn.onClick.RemoveAllListeners();
        buyHintBtn.onClick.RemoveAllListeners();
        videoButton.onClick.RemoveAllListeners();
    }

    private void InitItems()
    {
        items = new List<HintDialogItem>();

        // A locked level shows the "not owned" panel and the buy button, and hides the pages.
        if (unlockStep == 0)
        {
            NotOwned.gameObject.SetActive(true);
            buyHintBtn.gameObject.SetActive(true);
            itemParent.gameObject.SetActive(false);
        }
        else
        {
            NotOwned.gameObject.SetActive(false);
            buyHintBtn.gameObject.SetActive(false);
            itemParent.gameObject.SetActive(true);
        }

        // Pages are built even when the level is locked, so a purchase only has to reveal them.
        for (int i = 0; i < hintVO.Step.Count; i++)
        {
            var item = GameObject.Instantiate(_itemPre, itemParent);
            item.SetData(GetTextureWithName(hintVO.Step[i].PicName), hintVO.Step[i].Message);
            items.Add(item);
        }
    }

    private void InitAdInfo()
    {
        AppRewardAd.AddCoins.OnVideoLoaded.AddListener(OnVideoLoaded);
        AppRewardAd.AddCoins.OnVideoRewarded.AddListener(OnVideoRewarded);
        AppRewardAd.AddCoins.OnVideoClosed.AddListener(OnVideoClosed);

        RefreshAdState();
    }

    /// <summary>
    /// The video button is enabled and shows its icon only when an ad is ready; otherwise it shows
    /// a loading state and asks for a load, and OnVideoLoaded enables it later.
    /// </summary>
    private void RefreshAdState()
    {
        bool isVideoLoaded = AppRewardAd.AddCoins.IsLoadedWhenShow();
        videoButton.interactable = isVideoLoaded;
        videoIcon.gameObject.SetActive(isVideoLoaded);
        videoLoading.gameObject.SetActive(!isVideoLoaded);
        if (!isVideoLoaded)
        {
            AppRewardAd.AddCoins.LoadAd();
        }
    }

    /// <summary>
    /// Loads image bytes stored as a TextAsset under Resources/Texture/Hint. If none exists, the
    /// serialized default texture is used instead.
    /// </summary>
    private Texture GetTextureWithName(string name)
    {
        TextAsset bytes = Resources.Load<TextAsset>("Texture/Hint/" + name);
        if (bytes == null)
        {
            return defaultTexture;
        }

        // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded image.
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(bytes.bytes);
        return texture;
    }

    void OnClickCloseBtn()
    {
        Close();
    }

    void OnClickBuyBtn()
    {
        // With too few coins the shop opens and a buy_fail report is sent, with no charge.
        if (GameData.GetUserCoins() < hintPrice)
        {
            ShopDialog.ShowDialog(ShopType.Coin);
            SendReport("buy_fail");
            return;
        }
        GameData.AddUserCoins(-hintPrice);
        itemParent.gameObject.SetActive(true);
        NotOwned.gameObject.SetActive(false);
        buyHintBtn.gameObject.SetActive(false);
        // A purchase unlocks every step at once, and the value saved is the number of steps.
        SaveUnlockProgress(items.Count);
        unlockStep = items.Count;
        ChangePage(1);
        SendReport("buy");
    }

    /// <summary>
    /// The saved string is a comma list of level_step entries. For "0_0,12_3" at level 12, the
    /// "12_" prefix matches and 3 is returned. The underscore in the prefix keeps level 1 from
    /// matching "12_3". No match returns 0, meaning locked.
    /// </summary>
    private int CheckUnlockHint()
    {
        string[] hints = CPlayerPrefs.GetString("hint_progress", "0_0").Split(',');
        foreach (var s in hints)
        {
            if (s.StartsWith(currentLevel.ToString() + "_"))
            {
                string[] parts = s.Split('_');
                return int.Parse(parts[1]);
            }
        }
        return 0;
    }

    /// <summary>
    /// Replaces this level's entry in place if there is one, and otherwise appends a new one. For
    /// example, "0_0" with level 5 and step 4 becomes "0_0,5_4".
    /// </summary>
    private void SaveUnlockProgress(int step)
    {
        string saveStr = CPlayerPrefs.GetString("hint_progress", "0_0");
        string[] hints = saveStr.Split(',');
        foreach (var s in hints)
        {
            if (s.StartsWith(currentLevel.ToString() + "_"))
            {
                saveStr = saveStr.Replace(s, string.Format("{0}_{1}", currentLevel, step));
                CPlayerPrefs.SetString("hint_progress", saveStr);
                CPlayerPrefs.Save();
                return;
            }
        }

        saveStr += string.Format(",{0}_{1}", currentLevel, step);
        CPlayerPrefs.SetString("hint_progress", saveStr);
        CPlayerPrefs.Save();

    }

    void OnClickNextBtn()
    {
        if (currentStep == items.Count)
        {
            return;
        }
        ChangePage(currentStep + 1);
    }

    void OnClickLastBtn()
    {
        if (currentStep == 0)
        {
            return;
        }
        ChangePage(currentStep - 1);
    }

    /// <summary>
    /// The step is clamped to 1..items.Count, so with 3 items a request for 5 shows page 3. Prev
    /// shows after page 1, and Next shows only when unlocked and not on the last page.
    /// </summary>
    private void ChangePage(int step)
    {
        step = Mathf.Clamp(step, 1, items.Count);
        lastStepBtn.gameObject.SetActive(step > 1);
        nextStepBtn.gameObject.SetActive(unlockStep > 0 && (step < items.Count));
        // The buttons above are refreshed before this early return, so a repeated call still
        // updates them.
        if (currentStep == step)
        {
            return;
        }
        // On the first call currentStep is 0, so nothing is hidden.
        if (currentStep > 0)
        {
            items[currentStep - 1].Hide();
        }
        items[step - 1].Show();
        currentStep = step;
    }

    public void OnVideoClick()
    {
        if (AppRewardAd.AddCoins.IsLoadedWhenShow())
        {
            AppRewardAd.AddCoins.ShowAd();
        }
    }

    private void SendReport(string type)
    {
        // Reports with the current level from GameData, not currentLevel. Level 7 gives
        // "L0007_0007", with the value "coins@hearts@type".
        var lv = GameData.GetCurrentLevel();
        var coinCount = GameData.GetUserCoins();
        var heartCount = StrengthController.Instance.GetHeartCount();
        var lv_str = lv.ToString("0000");
        Core.Reg.PlatformAPI.ReportEvent("hint_dialog", "L" + lv_str + "_" + lv_str, $"{coinCount}@{heartCount}@{type}");
    }

    private void OnVideoLoaded()
    {
        videoButton.interactable = true;
        videoIcon.gameObject.SetActive(true);
        videoLoading.gameObject.SetActive(false);
    }

    private void OnVideoRewarded()
    {
        isVideoRewarded = true;
    }

    private void OnVideoClosed()
    {
        if (isVideoRewarded)
        {
            isVideoRewarded = false;
            GameData.AddUserCoins(adFreeCoins);
            // The coins are added to GameData first; AddCredits only plays the fly-to-icon effect.
            AddCreditsAction.AddCredits(adFreeCoins, CoinManager.Instance.GetIcon(), Vector3.zero);
        }

        // Checks availability again after each close, which triggers a new load if no ad is ready.
        RefreshAdState();
    }
}
