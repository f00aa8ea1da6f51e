/*
 * Runs a combination-lock mini game. A trigger button opens a dimmed panel whose view grows out of
 * the button, and each digit item counts up from 0 to 9 with every click. Once every item matches
 * its configured count, the panel shrinks back, a mask slides and the target element is enabled.
 * Start builds the answer table, wires the buttons and records the view's resting position and
 * scale, which the open and close animations tween to and from. Opening and closing share one
 * sequence field, so starting either one kills the other mid-flight, and isWin blocks any further
 * digit clicks.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ClickChangePassword_1002 : MonoBehaviour
{
    /// <summary>
    /// Each item receives its array index through InitItem, and OnItemBtnClick indexes this array
    /// with the ID it is called back with.
    /// </summary>
    [SerializeField] private ClickChangePasswordItem[] changePasswordItems = null;  // 点击改变值的组件
    [SerializeField] private CanvasGroup selfCanvasGroup = null;                    // CanvasGroup
    [SerializeField] private Button triggerBtn = null;                              // 触发按钮
    [SerializeField] private Element targetElement = null;                          // 开启后解锁的目标
    [SerializeField] private Image panel = null;                                    // 背景
    [SerializeField] private CanvasGroup viewCanvasGroup = null;
    [SerializeField] private RectTransform viewRect = null;                         // 改变大小的节点
    [SerializeField] private Button closeBtn = null;                                // 关闭按钮
    [SerializeField] private Image moveMask = null;                                 // 关闭后移动遮罩
    [SerializeField] private Vector3 movePos = Vector3.zero;                        // 遮罩移动的距离

    [Header("Answer")]
    [SerializeField] private List<int> itemIdList = null;                           // ClickChangePasswordItem对应的itemID
    [SerializeField] private List<int> answerNumList = null;                        // Item对应的双击数

    private DG.Tweening.Sequence showAnimSeq = null;
    private Vector3 origViewPos = Vector3.zero;                                     // viewRect的初始位置
    private Vector3 origViewScale = Vector3.zero;                                   // viewRect的初始大小

    /// <summary>
    /// Maps an item ID to the digit it must show; it stays empty when Init rejects the lists, and
    /// then no combination ever passes.
    /// </summary>
    private Dictionary<int, int> answerInfoDict = null;                             // 答案

    private bool isWin = false;
    private bool isClose = false;                                                   // 是已经关闭，用户防止重复调用关闭动画

    // ---------------------------- StartMethed ----------------------------

    protected virtual void Start()
    {
        Init();
        AddButtonEvt();
        // Recorded once here, before the panel is hidden, and every open animation tweens back to
        // these values.
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化密码为0
    /// </summary>
    protected virtual void Init()
    {
        for (int i = 0; i < changePasswordItems.Length; i++)
        {
            changePasswordItems[i].InitItem(i, OnItemBtnClick);
            changePasswordItems[i].ChangeAnswer(0);
        }

        // 初始化答案
        answerInfoDict = new Dictionary<int, int>();
        // The lists must be non-empty, equal in length and match the item count; otherwise the
        // error is logged and the table stays empty.
        if (itemIdList.Count != answerNumList.Count ||
        itemIdList.Count != changePasswordItems.Length || itemIdList.Count == 0)
        {
            Debug.LogError("答案设置错误，请检查答案");
            return;
        }
        for (int i = 0; i < itemIdList.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so every ID in itemIdList must be unique.
            answerInfoDict.Add(itemIdList[i], answerNumList[i]);
        }
    }

    /// <summary>
    /// 点击数字按钮
    /// </summary>
    /// <param name="itemID"></param>
    protected virtual void OnItemBtnClick(int itemID)
    {
        if (isWin)
        {
            return;
        }

        SoundHelper.PlaySound("item_click_hard");

        // Digits wrap after 9: an item showing 9 becomes 10, which is reset to 0.
        int answerID = changePasswordItems[itemID].AnswerID + 1;
        answerID = answerID >= 10 ? 0 : answerID;
        changePasswordItems[itemID].ChangeAnswer(answerID);

        // 检验密码是否正确
        for (int i = 0; i < changePasswordItems.Length; i++)
        {
            // Any item that is missing from the table or shows the wrong digit ends the check;
            // only a full match reaches the win.
            if (!CheckAnswer(changePasswordItems[i].ItemID, changePasswordItems[i].AnswerID))
            {
                return;
            }
        }
        isWin = true;
        OnWinner();
    }

    /// <summary>
    /// 检验答案
    /// </summary>
    /// <param name="itemID"></param>
    /// <param name="answerID"></param>
    /// <returns></returns>
    protected virtual bool CheckAnswer(int itemID, int answerID)
    {
        if (answerInfoDict.ContainsKey(itemID) && answerInfoDict[itemID] == answerID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获胜过后执行
    /// </summary>
    protected virtual void OnWinner()
    {
        SoundHelper.PlaySound("small_game_success");
        // A callback is passed so the close runs even if the panel was already closing; once the
        // fade-out ends, it waits another 0.25 seconds before moving the mask and enabling the
        // target.
        ClosePanelAnim(() =>
        {
            DG.Tweening.Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.25f);
            seq.AppendCallback(() =>
            {
                if (null != moveMask)
                    moveMask.transform.DOLocalMove(moveMask.transform.localPosition + movePos, 0.5f);
                if (null != targetElement)
                    targetElement.enabled = true;
                // With the trigger button hidden, the panel cannot be reopened after the win.
                triggerBtn.gameObject.SetActive(false);
            });
        });
    }

    // ---------------------------- end ----------------------------

    /// <summary>
    /// 打开
    /// </summary>
    protected virtual void OpenPanel()
    {
        SoundHelper.PlaySound("item_click_down");
        OpenPanelAnim();
    }

    /// <summary>
    /// 打开动画
    /// </summary>
    protected virtual void OpenPanelAnim()
    {
        isClose = false;

        SoundHelper.PlaySound("small_game_show");
        // Vector3.forward is (0,0,1), so x and y start at zero and the view grows out of the
        // trigger button's position.
        viewRect.localScale = Vector3.forward;
        viewRect.position = triggerBtn.transform.position;

        panel.gameObject.SetActive(true);
        panel.raycastTarget = true;
        // Zero-duration fades set the backdrop and the view to transparent, so the sequence always
        // fades in from nothing.
        panel.DOFade(0, 0);
        viewCanvasGroup.DOFade(0, 0);

        showAnimSeq.Kill();
        showAnimSeq = null;

        showAnimSeq = DOTween.Sequence();
        // Append followed by three Joins runs all four tweens together over 0.5 seconds, and the
        // backdrop ends at 0.65 alpha.
        showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(1, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
    }

    /// <summary>
    /// 关闭动画
    /// </summary>
    protected virtual void ClosePanelAnim(System.Action endCallback = null)
    {
        // isClose stops repeated close calls from restarting the animation; a win's close still runs,
        // so its callback opens the target. Opening the panel clears it.
        if (isClose && endCallback == null)
        {
            return;
        }
        isClose = true;
        SoundHelper.PlaySound("small_game_hide");
        showAnimSeq.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(0, 0.5f));
        // The mirror of the open animation: the view shrinks back into the trigger button while
        // both layers fade out.
        showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
        showAnimSeq.OnComplete(() =>
        {
            // 关闭的回调
            if (null != endCallback)
                endCallback();

            // Runs after endCallback, turning off raycasts and deactivating the backdrop so it no
            // longer blocks input.
            panel.raycastTarget = false;
            panel.gameObject.SetActive(false);
        });
    }

    // ---------------------------- 事件 ----------------------------

    /// <summary>
    /// 添加点击事件
    /// </summary>
    protected virtual void AddButtonEvt()
    {
        triggerBtn.onClick.AddListener(OpenPanel);
        closeBtn.onClick.AddListener(OnCloseBtnClicked);
    }

    /// <summary>
    /// 移除点击事件
    /// </summary>
    protected virtual void RemoveButtonEvt()
    {
        triggerBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 点击按钮关闭
    /// </summary>
    protected virtual void OnCloseBtnClicked()
    {
        ClosePanelAnim();
    }

    protected virtual void OnDestroy()
    {
        // Dispose掉按扭事件
        RemoveButtonEvt();
    }
}
