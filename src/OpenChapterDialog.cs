/*
 * Asks the player to unlock a chapter, using a context that carries the chapter, a list-refresh
 * callback and the calling dialog. Initialize shows either the paid view with a price or the
 * normal view naming the level to pass, and wires the buttons. Buying checks coins, unlocks
 * through GameData, refreshes the list and closes, and each step is reported.
 */
using UnityEngine;
using UnityEngine.UI;
public class OpenChapterDialogContext : DialogContext
{
    public ChapterVO Vo { get; private set; }
    public DialogType FromDialog { get;private set; }
    public System.Action RefreshChapterList { get; private set; }

    public OpenChapterDialogContext(ChapterVO vo, System.Action refreshChapterList, DialogType fromDialog = DialogType.Null) : base(null)
    {
        FromDialog = fromDialog;
        Vo = vo;
        this.RefreshChapterList = refreshChapterList;
    }
}
public class OpenChapterDialog : DialogBase<OpenChapterDialogContext>
{
    [SerializeField][Header("Pay")]
    private   GameObject      payView;
    [SerializeField]
    private   Text        payLevelToast;
    [SerializeField]
    private   Image      payPic;
    [SerializeField]  
    private   Button     unBuyButton;
    [SerializeField]  
    private   Button     buyButton;
    [SerializeField]  
    private   Button     payCloseButton;

    [SerializeField][Header("Normal")]
    private   GameObject      normalView;
    [SerializeField]
    private   Text        normalLevelToast;
    [SerializeField]
    private   Image       normalPic;
    [SerializeField]  
    private   Button      normalCloseBtn;
    
    [SerializeField]  
    private Sprite[]      itemSprites;
    
    private ChapterVO vo;
    int chapterId;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.OpenChapterDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        vo = dialogContext.Vo;
        chapterId = vo.ChapterId;

        if (vo.ChapterType == ChapterType.PAY)
        {
            // Only the upper end is clamped. With 5 sprites, chapter 8 gives index 7, which
            // becomes 4. ChapterId must still be at least 1.
            payPic.sprite = itemSprites[vo.ChapterId - 1 > itemSprites.Length - 1
                ? itemSprites.Length - 1
                : vo.ChapterId - 1];
            ShowPrice(vo.Price);
        }
        else
        {
            // There is no clamp here, so a normal chapter needs ChapterId no greater than the
            // sprite count. The level shown is the EndLevel of the chapter whose id is one less;
            // for example, chapter 3 names chapter 2's last level.
            normalPic.sprite = itemSprites[vo.ChapterId - 1];
            ShowLevel(GameData.GetChapterVoById(vo.ChapterId - 1).EndLevel);
        }

        // All four buttons are wired, whichever view is shown.
        buyButton.onClick.AddListener(OnClickBuyButton);
        unBuyButton.onClick.AddListener(OnClickCloseBtn);
        payCloseButton.onClick.AddListener(OnClickCloseBtn);
        normalCloseBtn.onClick.AddListener(OnClickCloseBtn);

        SendReport(chapterId, "try_open");
    }

    private void OnDestroy()
    {
        buyButton.onClick.RemoveAllListeners();
        unBuyButton.onClick.RemoveAllListeners();
        payCloseButton.onClick.RemoveAllListeners();
        normalCloseBtn.onClick.RemoveAllListeners();
    }
    
    private void ShowPrice(float price)
    {
        payView.gameObject.SetActive(true);
        payLevelToast.text =
            string.Format("Would you like to buy this chapter with the {0} coins?", price);
    }

    private void ShowLevel(int level)
    {
        normalView.gameObject.SetActive(true);
        normalLevelToast.text = $"You need pass level {level} \nto unlock this level";
    }
    
    private void OnClickCloseBtn()
    {
        // Only normalCloseBtn is disabled, whichever close button was pressed.
        normalCloseBtn.enabled = false;
        Close();
    }

    private void OnClickBuyButton()
    {
        // When the player is short of coins, the coin shop opens and this dialog stays up.
        if (GameData.GetUserCoins() < vo.Price)
        {
            ShopDialog.ShowDialog(ShopType.Coin,null);
            SendReport(chapterId, "coin_not_enough");
            return;
        }
        
        // Coins are deducted only after the unlock succeeds, so a failed unlock costs nothing. The
        // list is refreshed and the dialog closed either way.
        if (GameData.TryUnLockChapter(vo.ChapterId))
        {
            GameData.AddUserCoins(-vo.Price);
            SendReport(chapterId, "buy_succeed");
        }
        else
        {
            SendReport(chapterId, "buy_fail");
        }
        
        dialogContext.RefreshChapterList?.Invoke();
        
        Close();
    }

   
    private void SendReport(int chapter, string type)
    {
        // Values are read at report time, so buy_succeed shows coins after the deduction. For
        // chapter 3 with max level 12, 250 coins and 4 hearts, a try_open report sends label
        // chapter_3_try_open and value 12@250@4.
        var level = GameData.GetMaxPassedLevel();
        var coin = GameData.GetUserCoins();
        var life = MonoSingleton<StrengthController>.Instance.GetHeartCount();
        
        Core.Reg.PlatformAPI.ReportEvent("unlock_chapter",
            $"chapter_{chapter}_{type}",
            $"{level}@{coin}@{life}");
    }
}
