/*
 * Home screen controller. Initialize hides the input-blocking mask, caches the current and max
 * passed levels from GameData, binds the five buttons, refreshes coins and switches to home music;
 * Dispose unbinds the same buttons before base.Dispose. Each button opens a dialog, except that
 * Play with hearts left spends one and loads the game scene.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class HomeController : SceneBaseController
{
    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Button levelListButton;

    [SerializeField]
    private Button pauseButton;

    [SerializeField]
    private Button shopButton_1;

    [SerializeField]
    private Button payButton;

    /// <summary>
    /// 体力
    /// </summary>
    [SerializeField]
    private StrengthView strengthView;

    [SerializeField]
    private GameObject raycastMask;

    /// <summary>
    /// 当前关卡数
    /// </summary>
    private int currentLevel;

    /// <summary>
    /// 已完成的关卡最大数
    /// </summary>
    private int maxPassLevel;


    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);

        // The mask blocks clicks while the heart animation runs, so it must start hidden for the
        // screen to be usable.
        raycastMask.SetActive(false);

        // 获得当前关卡数和已完成的关卡最大数
        currentLevel = GameData.GetCurrentLevel();

        maxPassLevel = GameData.GetMaxPassedLevel();

        // 绑定事件
        playButton.onClick.AddListener(OnPlayClicked);
        levelListButton.onClick.AddListener(OnLevelListClicked);
        pauseButton.onClick.AddListener(OnPauseClicked);
        shopButton_1.onClick.AddListener(OnShopClick);
        payButton.onClick.AddListener(OnClickPayChapterButton);

        GameData.GetUserCoins();
        GameData.UpdateUserCoins();
        
        SoundHelper.ChangeBackgroundMusic(SoundConstants.BGM_HOME);
    }

    public override void Dispose()
    {
        // Removes every listener on these buttons, so no handler stays attached or gets doubled if
        // Initialize runs again on the same buttons.
        playButton.onClick.RemoveAllListeners();
        levelListButton.onClick.RemoveAllListeners();
        pauseButton.onClick.RemoveAllListeners();
        shopButton_1.onClick.RemoveAllListeners();
        payButton.onClick.RemoveAllListeners();
        
        base.Dispose();
    }

    /// <summary>
    /// 点击开始按钮事件
    /// </summary>
    private void OnPlayClicked()
    {
        SoundHelper.PlaySound("button_click");
        if (MonoSingleton<StrengthController>.Instance.GetHeartCount() > 0)
        {
            // Blocks further clicks, including a second Play, while the heart animation runs.
            raycastMask.gameObject.SetActive(true);

            MonoSingleton<StrengthController>.Instance.RemoveHeart(1);
            // Navigation happens only in the animation's completion callback, after the heart has
            // already been removed.
            strengthView.DoRemoveHeartAnim(playButton.transform.position, () => { SceneNavigator.GoGame(TransitionType.Flash);
            });
           
        }
        else
        {
            // With no hearts left, the dialog receives currentLevel as the level that was
            // attempted.
            HeartNotEnoughDialogContext context = new HeartNotEnoughDialogContext(this.currentLevel);
            DialogManager.ShowDialog(DialogType.HeartNotEnoughDialog, context);
        }
    }

    /// <summary>
    /// 点击关卡列表按钮事件
    /// </summary>
    private void OnLevelListClicked()
    {
        SoundHelper.PlaySound("button_click");
        // ChapterId is 1-based and the list index is 0-based, so a level in chapter 3 shows index
        // 2.
        int showIndex = GameData.GetChapterVoByLevel(currentLevel).ChapterId - 1;
        DialogManager.ShowDialog(DialogType.ChapterListDialog, new ChapterListDialogContext(showIndex));
    }

    /// <summary>
    ///  点击了付费按钮 
    /// </summary>
    private void OnClickPayChapterButton()
    {
        SoundHelper.PlaySound("button_click");
        
        var chapterVo = GameData.GetChapterVoByLevel(currentLevel);
        // Index counts VIP chapters only. Example: with 4 free chapters, VIP chapter 6 gives 6 - 4
        // - 1 = 1, and any free chapter gives 0.
        var freeCount = GameData.ChaptersVos.FindAll(x => x.ChapterType == ChapterType.Free).Count;
        var index = chapterVo.ChapterType == ChapterType.VIP ? chapterVo.ChapterId - freeCount - 1 : 0;
        DialogManager.ShowDialog(DialogType.PayChapterDialog, new PayChapterDialogContext(index));
    }

    /// <summary>
    /// 点击了菜单按钮 
    /// </summary>
    private void OnPauseClicked()
    {
        SoundHelper.PlaySound("button_click");

        DialogContext context = new DialogContext("home");

        DialogManager.ShowDialog(DialogType.PauseDialog,context);
    }

    public void OnShopClick()
    {        
        ShopDialog.ShowDialog(ShopType.Coin, null);
    }

    /// <summary>
    /// Empty, so back input does nothing on the home screen.
    /// </summary>
    protected override void GoBack()
    {
    }
}
