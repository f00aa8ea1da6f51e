/*
 * Drives the in-level HUD. Start wires the buttons, reads the current and best levels, hides the
 * next button and arrow, sets the level label and reports level_enter. SetSuccess, reached through
 * GameController on a win, records the result, slides the top controls away and the result
 * controls in, and shows a pulsing arrow. Win, bound to the next button, advances and spends a
 * heart when one is available, or opens the chapter list on the last level. Update counts play
 * time and bounces the hint button once after 180 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Core;
using Core.Events;

public class GameHUD : MonoSingleton<GameHUD>
{
    [SerializeField]
    private Button pasueButton;

    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Button backButton;

    [SerializeField]
    private Button shopButton;

    [SerializeField]
    private RectTransform strengthRect;

	[SerializeField]
	private Text levelText;

	[SerializeField]
	private Button hintButton;

	[SerializeField]
	private Image arrow;

    [SerializeField]
    private StrengthView strengthView;

    private int currentLevel;
    private int maxPassLevel;
    private bool isSuccess;
    /// <summary>
    /// When false, SetSuccess skips the delayed arrow and its looping scale tween.
    /// </summary>
    private bool showArrow = true;

	/// <summary>
	/// Accumulated play time on this level. Once it passes 180 seconds, the hint button bounce
	/// plays once.
	/// </summary>
	private float waitTime;
    private bool isPlayHint;

    Sequence tweener;
    private Sequence hintGuideSeq;

	// Use this for initialization
	void Start () 
	{
        if(MonoSingleton<AudioController>.Instance.CurrentBackgroundSound != SoundConstants.BGM_GAME)
            SoundHelper.ChangeBackgroundMusic(SoundConstants.BGM_GAME);
        SendReport("level_enter");
        currentLevel = GameData.GetCurrentLevel();
        maxPassLevel = GameData.GetMaxPassedLevel();
        isSuccess = false;
        backButton.onClick.AddListener(OnBackClick);
        pasueButton.onClick.AddListener(OnPauseClicked);
        nextButton.onClick.AddListener(Win);
		waitTime = 0;
		isPlayHint = false;

		// Start only hides the hint button, whereas Reset also re-shows it when a hint exists.
		if (HintManager.Instance.GetVO(currentLevel) == null)
		{
			hintButton.gameObject.SetActive(false);
		}
		hintButton.onClick.AddListener(OnHintClick);
		shopButton.onClick.AddListener(OnShopClick);
		
		nextButton.gameObject.SetActive(isSuccess);
		// A zero-duration fade makes the arrow fully transparent, so the later fade-in starts from
		// nothing.
		arrow.DOFade(0, 0);
		arrow.gameObject.SetActive(isSuccess);

		// A level of 0 or below shows the guide label, and e.g. 7 gives "Level 7".
		levelText.text = currentLevel <= 0 ? "Guide Level" : string.Format("Level {0}", currentLevel);
    }

	void OnDestroy() 
	{
		backButton.onClick.RemoveAllListeners();
		pasueButton.onClick.RemoveAllListeners();
		nextButton.onClick.RemoveAllListeners();
		hintButton.onClick.RemoveAllListeners();
		shopButton.onClick.RemoveAllListeners();
	}

    public void SetSuccess(bool success)
    {
        isSuccess = success;
        // The rate-us dialog appears once, on the first win of level 2, guarded by a saved flag.
        if(currentLevel == 2 &&!CPlayerPrefs.GetBool("first_show_rate_us", false))
        {
            CPlayerPrefs.SetBool("first_show_rate_us", true);
            CPlayerPrefs.Save();
            DialogManager.ShowDialog(DialogType.RateUsDialog);
        }

        // The win is recorded for every level except the last, passing whether a heart is
        // available.
        if(currentLevel != GameData.GetMaxLevelCount())
            GameData.Win(currentLevel, MonoSingleton<StrengthController>.Instance.GetHeartCount() > 0);

        nextButton.gameObject.SetActive(isSuccess);
        shopButton.gameObject.SetActive(isSuccess);
        strengthRect.gameObject.SetActive(isSuccess);
        // The top controls slide to y 100 over 0.3 s. Only after the label's tween completes do
        // the shop, strength and back controls drop to -125 with an overshoot.
        pasueButton.GetComponent<RectTransform>().DOAnchorPosY(100, 0.3f);
        hintButton.GetComponent<RectTransform>().DOAnchorPosY(100, 0.3f);
        levelText.transform.parent.GetComponent<RectTransform>().DOAnchorPosY(100, 0.3f).OnComplete(() =>
        {
            shopButton.GetComponent<RectTransform>().DOAnchorPosY(-125, 0.6f).SetEase(Ease.OutBack);
            strengthRect.DOAnchorPosY(-125, 0.6f).SetEase(Ease.OutBack);
            backButton.GetComponent<RectTransform>().DOAnchorPosY(-125, 0.6f).SetEase(Ease.OutBack);
        });

		if (!showArrow)
			return;

        // 0.3 s later the arrow fades in over 0.45 s, and it is shown only if isSuccess still
        // holds then.
        Timer.Schedule(0.3f, () => 
		{
			arrow.DOFade(1, 0.45f);
			arrow.gameObject.SetActive(isSuccess);
		}, this);

        // Starting at the loop's end scale makes each cycle of NextAnim seamless from the first
        // frame.
        arrow.transform.localScale = new Vector3(0.8f, 1.3f, 0);
        NextAnim();
    }

    public void Win()
    {
        // Ignored until SetSuccess has marked the level won.
        if (!isSuccess)
            return;
        SoundHelper.PlaySound("small_game_show");
        // Read before any heart is removed, so the GotoNext call and the removal below agree.
        bool isUseHeart = MonoSingleton<StrengthController>.Instance.GetHeartCount() > 0;
        bool isMaxLevel = currentLevel == GameData.GetMaxLevelCount();
        if (!isMaxLevel)
        {
            // After GotoNext calls back, the heart animation runs from the arrow's position, and
            // then the game scene is reloaded.
            GameData.GotoNext(currentLevel, isUseHeart, () =>
            {
                strengthView.DoRemoveHeartAnim(arrow.transform.position, () =>
				{
					SceneNavigator.GoGame(TransitionType.Flash);
				});
            });
            // Disabled to block repeated taps. OpenNextButton turns it back on.
            nextButton.interactable = false;
        }
        else
        {
            // On the last level the chapter list opens instead, given the chapter id minus one.
            DialogManager.ShowDialog(DialogType.ChapterListDialog, new ChapterListDialogContext(GameData.GetChapterVoByLevel(currentLevel).ChapterId - 1));
        }


        // A heart is spent only when one exists and the level is not the last.
        if (isUseHeart && !isMaxLevel)
            MonoSingleton<StrengthController>.Instance.RemoveHeart(1);
    }

	void Reset()
	{
        SendReport("level_enter");
        currentLevel = GameData.GetCurrentLevel();
        maxPassLevel = GameData.GetMaxPassedLevel();
        isSuccess = false;

		waitTime = 0;
		isPlayHint = false;

		if (HintManager.Instance.GetVO(currentLevel) == null)
		{
			hintButton.gameObject.SetActive(false);
		}
		else
		{
			hintButton.gameObject.SetActive(true);
		}

		nextButton.gameObject.SetActive(isSuccess);
		arrow.DOFade(0, 0);
		arrow.gameObject.SetActive(isSuccess);
            
        // Unlike Start, this collapses the arrow to zero scale and kills any running arrow tween.
        arrow.transform.localScale = Vector3.zero;
        tweener?.Kill();
        tweener = null;
        levelText.text = currentLevel <= 0 ? "Guide Level" : string.Format("Level {0}", currentLevel);
	}

    void OnPauseClicked()
    {
        SoundHelper.PlaySound("button_click");
        DialogContext context = new DialogContext("game");
        DialogManager.ShowDialog(DialogType.PauseDialog, context, DialogShowOption.STACK);
    }

	void OnHintClick()
	{
        if(!isSuccess)
            DialogManager.ShowDialog(DialogType.HintDialog, null);
    }

    void OnBackClick()
    {
        SceneNavigator.GoHome(TransitionType.Flash);
    }

    void OnShopClick()
    {
        ShopDialog.ShowDialog(ShopType.Coin);
    }

	private void NextAnim()
	{
        tweener = DOTween.Sequence();
        // Each cycle squashes to 1.2×0.87 in 0.8 s, then stretches back to 0.8×1.3 in 0.8 s. A
        // loop count of -1 repeats until the tween is killed.
        tweener.Append(arrow.transform.DOScale(new Vector3(1.2f, 0.87f, 0), 0.8f).SetEase(Ease.OutQuad));
        tweener.Append(arrow.transform.DOScale(new Vector3(0.8f, 1.3f, 0), 0.8f).SetEase(Ease.InQuad));
        tweener.SetLoops(-1);
    }

    protected void Update()
	{
		// Time.deltaTime is scaled, so time spent with timeScale at zero does not count.
		waitTime += Time.deltaTime;

		if (waitTime > 180 && !isPlayHint)
		{
			OnHintGuideAnim();
			isPlayHint = true;
		}
            
    }

	public void SetShowArrow(bool isShow)
	{
		showArrow = isShow;
		// Hides the arrow now, and a later SetSuccess leaves it hidden when isShow is false.
		arrow.gameObject.SetActive(false);
	}
    private void OnHintGuideAnim()
    {
         // One pass of the bounces lasts 0.695 s plus a 0.7 s pause, 1.395 s in all. Two loops run
         // about 2.79 s.
         hintGuideSeq = DOTween.Sequence();
		hintGuideSeq.Append(hintButton.transform.DOScale(1.5f, 0.12f));
        hintGuideSeq.Append(hintButton.transform.DOScale(0.7f, 0.14f));
        hintGuideSeq.Append(hintButton.transform.DOScale(1.3f, 0.12f));
        hintGuideSeq.Append(hintButton.transform.DOScale(0.8f, 0.11f));
        hintGuideSeq.Append(hintButton.transform.DOScale(1.2f, 0.1f));
        hintGuideSeq.Append(hintButton.transform.DOScale(0.9f, 0.07f));
        hintGuideSeq.Append(hintButton.transform.DOScale(1.0f, 0.035f));
        hintGuideSeq.AppendInterval(0.7f);
        hintGuideSeq.SetLoops(2);
    }

    void SendReport(string type)
    {
        int level = GameData.GetCurrentLevel();
        int coins = GameData.GetUserCoins();
        int heart = MonoSingleton<StrengthController>.Instance.GetHeartCount();
        // Example: level 7 with 120 coins and 3 hearts sends the label L0007_0007 and the value
        // 120@3.
        string levelStr = level.ToString("0000");
        Reg.PlatformAPI.ReportEvent(type, "L" + levelStr + "_" + levelStr, string.Format("{0}@{1}", coins, heart));
    }
    public void OpenNextButton()
    {
        nextButton.interactable = true;
    }
}
