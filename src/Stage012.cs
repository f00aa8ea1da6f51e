/*
 * Hosts pop-up puzzles in one stage, each opened by its own button through the shared OpenRect and
 * CloseRect tweens. Awake wires the listeners and OnDestroy removes them. The third puzzle counts
 * presses on a black and a white button; when the counts are met it reveals a row of images one by
 * one and removes its opener. The fourth builds a string of pressed button indices and compares it
 * with a fixed sequence, lighting each correct press and resetting on a wrong one; solving it
 * closes the panel and slides its opener away. The first puzzle only opens and closes its panel.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Stage012 : StageBase
{
    #region  Inspector Panel变量

    #region MiniGame-1

    [SerializeField, Header("miniGame_1")]
    private Button game1_OpenBtn;

    [SerializeField] private Button game1_CloseBtn;
    [SerializeField] private RectTransform game1_Rect;
    [SerializeField] private CanvasGroup canvasGroup_1;
    #endregion

    #region MiniGame-2

    [SerializeField, Header("miniGame_2")]
    private Button game2_OpenBtn;
    [SerializeField] private ScaleElement trashPaper;
    [SerializeField] private GameObject trashCan;
    #endregion
    #region MiniGame-3

    [SerializeField, Header("miniGame_3")]
    private Button game3_OpenBtn;
    [SerializeField] private Button game3_CloseBtn;

    [SerializeField] private RectTransform game3_Rect;
    [SerializeField] private CanvasGroup canvasGroup_3;

    [SerializeField] private Button black_btn;
    [SerializeField] private Button white_btn;
    [SerializeField] private Image[] showImages;
    [SerializeField] private Image black_btn_light;
    [SerializeField] private Image white_btn_light;

    /// <summary>
    /// Completion needs exactly these counts back to back: six black presses then five white, or
    /// five white then six black.
    /// </summary>
    private const int blackCount = 6;
    private const int whiteCount = 5;

    /// <summary>
    /// Both counts are reset to zero each time the third panel opens.
    /// </summary>
    private int currentBlackCount;
    private int currentWhiteCount;

    /// <summary>
    /// Holds the reveal sequence that CompleteGame3 builds.
    /// </summary>
    Sequence tweener;

    private Sequence lightBtnAnimSeq;
    #endregion
    #region MiniGame-4

    [SerializeField, Header("miniGame_4")]
    private Button game4_OpenBtn;

    [SerializeField] private Button game4_CloseBtn;
    [SerializeField] private RectTransform game4_Rect;
    [SerializeField] private CanvasGroup canvasGroup_4;

    [SerializeField] private List<Button> game4_btn;
    [SerializeField] private List<Image> game4_btn_lightList;
    [SerializeField] private Image TaiChiDoorOpen;
    /// <summary>
    /// Each character is the list index of a game4_btn button, in the order the buttons must be
    /// pressed.
    /// </summary>
    private const string answer_4 = "06725134";

    Sequence btnLightAnim;

    #endregion

    #endregion

    #region 其他变量

    /// <summary>
    /// Holds the indices pressed so far in the fourth puzzle. It is not cleared when that panel
    /// opens or closes.
    /// </summary>
    private string currentAnswer = "";

    #endregion

    protected override void Awake()
    {
        base.Awake();
        AddEvents();
    }


    private void OnDestroy()
    {
        RemoveEvents();
    }

    private void AddEvents()
    {
        AddGame1Events();
        AddGame2Events();
        AddGame3Events();
        AddGame4Events();
    }

    private void RemoveEvents()
    {
        RemoveGame1Events();
        RemoveGame2Events();
        RemoveGame3Events();
        RemoveGame4Events();
    }

    #region MiniGame - 1

    private void AddGame1Events()
    {
        game1_OpenBtn.onClick.AddListener(() => { OpenRect(game1_Rect, canvasGroup_1); });
        game1_CloseBtn.onClick.AddListener(() =>
        {
            CloseRect(
                game1_Rect,
                game1_OpenBtn.GetComponent<RectTransform>(),
                canvasGroup_1);
        });
    }

    private void RemoveGame1Events()
    {
        game1_OpenBtn.onClick.RemoveAllListeners();
        game1_CloseBtn.onClick.RemoveAllListeners();
    }

    #endregion

    #region MiniGame - 2

    private void AddGame2Events()
    {
        
    }

    private void RemoveGame2Events()
    {
    }

    #endregion

    #region MiniGame - 3

    private void AddGame3Events()
    {
        // Zero-length fades, so both lights start invisible.
        black_btn_light.DOFade(0, 0);
        white_btn_light.DOFade(0, 0);
        // Opening restarts the counts and a hint animation: after 0.5 s both lights fade in over
        // 0.45 s, hold for 0.25 s and fade out over 0.45 s. SetLoops(2) plays the whole cycle
        // twice, pause included. Any earlier hint sequence is killed first so that two never
        // overlap.
        game3_OpenBtn.onClick.AddListener(() =>
        {
            OpenRect(game3_Rect, canvasGroup_3);
            currentBlackCount = 0;
            currentWhiteCount = 0;
            lightBtnAnimSeq?.Kill();
            lightBtnAnimSeq = DOTween.Sequence();
            lightBtnAnimSeq.AppendInterval(0.5f);
            lightBtnAnimSeq.Append(black_btn_light.DOFade(1, 0.45f));
            lightBtnAnimSeq.Join(white_btn_light.DOFade(1f, 0.45f));
            lightBtnAnimSeq.AppendInterval(0.25f);
            lightBtnAnimSeq.Append(black_btn_light.DOFade(0, 0.45f));
            lightBtnAnimSeq.Join(white_btn_light.DOFade(0, 0.45f));
            lightBtnAnimSeq.SetLoops(2);
        });
        game3_CloseBtn.onClick.AddListener(() =>
        {
            CloseRect(
                game3_Rect,
                game3_OpenBtn.GetComponent<RectTransform>(),
                canvasGroup_3);
            
        });
        black_btn.onClick.AddListener(OnClickBlackBtn);
        white_btn.onClick.AddListener(OnClickWhiteBtn);
    }

    private void RemoveGame3Events()
    {
        game3_OpenBtn.onClick.RemoveAllListeners();
        game3_CloseBtn.onClick.RemoveAllListeners();
        black_btn.onClick.RemoveAllListeners();
        white_btn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// A black press wipes a partial white count but keeps a complete one, so the whites-first
    /// order can still finish. For example, five whites leave white at 5 and black at 0; six blacks
    /// then bring black to 6 with white still 5, and CompleteGame3 runs. A seventh black in the
    /// blacks-first order makes black 7, and the next white press clears it.
    /// </summary>
    private void OnClickBlackBtn()
    {
        SoundHelper.PlaySound("item_click_hard");
        if (currentWhiteCount != whiteCount)
        {
            currentWhiteCount = 0;
        }
        currentBlackCount ++;

        if (currentBlackCount == blackCount && currentWhiteCount == whiteCount)
        {
            CompleteGame3();
        }
    }
    
    /// <summary>
    /// Mirror of OnClickBlackBtn: a white press keeps the black count only when it is exactly six.
    /// </summary>
    private void OnClickWhiteBtn()
    {
        SoundHelper.PlaySound("item_click_hard");
        if (currentBlackCount != blackCount)
        {
            currentBlackCount = 0;
        }
        currentWhiteCount ++;
        
        if (currentWhiteCount == whiteCount && currentBlackCount == blackCount)
        {
            CompleteGame3();
        }
    }
    
    /// <summary>
    /// Disabling the Button component stops further clicks while its object stays visible. The
    /// sequence shows each image 0.1 s after the previous one and then hides the opener; with five
    /// images, the last appears at 0.4 s and the opener goes at 0.5 s.
    /// </summary>
    private void CompleteGame3()
    {
        CloseRect(
            game3_Rect,
            game3_OpenBtn.GetComponent<RectTransform>(),
            canvasGroup_3);
        game3_OpenBtn.enabled = false;
        tweener = DOTween.Sequence();
        for (int i = 0; i < showImages.Length; i++)
        {
            // Copying i into index gives each callback its own value, because a for-loop variable
            // is shared by all the closures.
            var index = i;
            tweener.AppendCallback(() =>
            {
                showImages[index].gameObject.SetActive(true);
            });
            tweener.AppendInterval(0.1f);
        }
        
        tweener.AppendCallback(() =>
        {
            game3_OpenBtn.gameObject.SetActive(false);
        });

        
    }

    #endregion

    #region MiniGame - 4

    private void AddGame4Events()
    {
        game4_OpenBtn.onClick.AddListener(() => { OpenRect(game4_Rect, canvasGroup_4); });
        game4_CloseBtn.onClick.AddListener(() =>
        {
            CloseRect(
                game4_Rect,
                game4_OpenBtn.GetComponent<RectTransform>(),
                canvasGroup_4);
            
        });

        // All lights start invisible. Each listener looks up its button's position in game4_btn at
        // click time, and that index picks both the answer digit and the matching light in
        // game4_btn_lightList.
        btnLightAnim = DOTween.Sequence();
        foreach (var item in game4_btn_lightList)
        {
            item.DOFade(0, 0);
        }
        foreach (var btn in game4_btn)
        {
            btn.onClick.AddListener(() =>
            {
                OnClickDirBtn(game4_btn.IndexOf(btn));
            });
        }
    }

    /// <summary>
    /// Each press is appended. If the result is no longer a prefix of answer_4, the attempt
    /// restarts with just this press when the answer begins with it, or empty otherwise, and all
    /// lights fade. For example, after 0, 6 and 7, pressing 3 gives "0673", which is not a prefix;
    /// the answer does not start with "3", so currentAnswer becomes empty.
    /// </summary>
    private void OnClickDirBtn(int index)
    {
        SoundHelper.PlaySound("item_click_hard");
        currentAnswer += index;
        if (!answer_4.StartsWith(currentAnswer))
        {
            currentAnswer = answer_4.StartsWith(index.ToString()) ? index.ToString() : "";
            ResetAllBtnLightAnim();
        }
        else
        {
            DoBtnLightAnim(index);
        }
        if (answer_4.Equals(currentAnswer))
        {
            CompleteGame4();
        }
    }
    
    private void DoBtnLightAnim(int index)
    {
        btnLightAnim.Append(game4_btn_lightList[index].DOFade(1, 0.35f));
    }

    /// <summary>
    /// Kills the current light sequence and starts a 0.25 s fade to zero on every light.
    /// </summary>
    private void ResetAllBtnLightAnim()
    {
        btnLightAnim?.Kill();
        foreach (var item in game4_btn_lightList)
        {
            btnLightAnim.Join(item.DOFade(0, 0.25f));
        }
    }

    private void RemoveGame4Events()
    {
        game4_OpenBtn.onClick.RemoveAllListeners();
        game4_CloseBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// The opener stops taking clicks and slides to local y 220 over 0.3 s. It stays active, unlike
    /// the third puzzle's opener.
    /// </summary>
    private void CompleteGame4()
    {
        CloseRect(
            game4_Rect,
            game4_OpenBtn.GetComponent<RectTransform>(),
            canvasGroup_4);
        game4_OpenBtn.enabled = false;
        game4_OpenBtn.transform.DOLocalMoveY(220, 0.3f);
    }

    #endregion
    
    /// <summary>
    /// Activates the panel, then over 0.5 s scales it to full size, moves it to the world origin
    /// and fades its group in.
    /// </summary>
    void OpenRect(RectTransform rect, CanvasGroup group)
    {
        rect.gameObject.SetActive(true);
        rect.DOScale(Vector3.one, 0.5f);
        rect.DOMove(Vector3.zero, 0.5f);
        group.DOFade(1, 0.5f);
    }

    /// <summary>
    /// Shrinks the panel toward endRect's world position and fades it out over 0.5 s. The object
    /// stays active, so OpenRect can tween it back.
    /// </summary>
    void CloseRect(RectTransform rect, RectTransform endRect, CanvasGroup group)
    {
        rect.DOScale(Vector3.zero, 0.5f);
        rect.DOMove(endRect.position, 0.5f);
        group.DOFade(0, 0.5f);
    }
}
