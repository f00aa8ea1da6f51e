/*
 * Runs a color-sequence puzzle panel. The trigger button opens it with an animation. Each
 * ColorPasswordItem click adds that item's ID to the input list, and the joined IDs are compared
 * with clickItemOrder. A wrong entry clears the list, while a full match sets isWinThisGame, which
 * then blocks opening, item clicks and manual closing. On a win the panel closes by itself, then
 * cabinetOpen and collectItm are activated. Opening and closing share showAnimSeq, and each kills
 * the running sequence before starting its own.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ColorPasswordInput : MonoBehaviour
{
    [Header("Password")]
    [SerializeField] private ColorPasswordItem[] colorPasswordItems;
    /// <summary>
    /// The required click order, one digit per item ID. IDs are array indexes, so an ID of 10 or
    /// more would add two characters.
    /// </summary>
    public string clickItemOrder = "0132546";
    [SerializeField, Header("ShowCollect")] private GameObject cabinetOpen;
    [SerializeField] private GameObject collectItm;
    [Header("UI")]
    [SerializeField] private Button triggerBtn;
    [SerializeField] private Image panel;
    [SerializeField] private CanvasGroup viewCanvasGroup;
    [SerializeField] private RectTransform viewRect;
    [SerializeField] private Button closeBtn;

    #region 面板动画用变量
    Sequence showAnimSeq;
    Vector3 origViewPos;
    Vector3 origViewScale;
    #endregion

    private bool isWinThisGame = false;
    private List<ColorPasswordItem> inputPasswordItemList;

    private void Awake()
    {
        AddButtonEvt();
        Init();
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;
        panel.gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        if (isWinThisGame)
        {
            return;
        }
        SoundHelper.PlaySound("item_click_down");
        OpenPanelAnim();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        inputPasswordItemList = new List<ColorPasswordItem>();
        for (int i = 0; i < colorPasswordItems.Length; i++)
        {
            // Each item gets its array index as its ID, so the digits in clickItemOrder refer to
            // positions in colorPasswordItems.
            colorPasswordItems[i].Init(i, ItemClickEvent);
        }
    }

    private void ItemClickEvent(int id)
    {
        if (isWinThisGame)
        {
            return;
        }
        SoundHelper.PlaySound("item_click_hard");
        inputPasswordItemList.Add(colorPasswordItems[id]);
        CheckInputAnswer();
    }

    /// <summary>
    /// The joined IDs are compared character by character with clickItemOrder. With "0132546",
    /// clicks on 0, 1, 3 give "013", a matching prefix, so the list is kept. A click on 2 instead
    /// of 3 gives "012"; '2' differs from '3', so the list is cleared and the next click starts
    /// over. The game is won only when the index reaches clickItemOrder.Length - 1 with no
    /// mismatch, here after seven correct clicks.
    /// </summary>
    private void CheckInputAnswer()
    {
        StringBuilder str = new System.Text.StringBuilder();
        foreach (var item in inputPasswordItemList)
        {
            str.Append(item.ID);
        }
        print(str.ToString());
        bool isAnswerTrue = true;
        for (int i = 0; i < str.Length; i++)
        {
            if (clickItemOrder[i] != str.ToString()[i])
            {
                isAnswerTrue = false;
                inputPasswordItemList.Clear();
            }
            if (i == clickItemOrder.Length - 1 && isAnswerTrue == true)
            {
                isWinThisGame = true;
                Win();
            }
        }
        print(isAnswerTrue);
    }

    private void Win()
    {
        SoundHelper.PlaySound("small_game_success");
        // Waits 0.25 s before closing. ShowCollectItem then runs from the close animation's
        // completion, before the panel is deactivated.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            ClosePanelAnim(ShowCollectItem);
        });
    }

    private void ShowCollectItem()
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            cabinetOpen.SetActive(true);
            collectItm.SetActive(true);
        });
    }

    /// <summary>
    /// 打开界面动画
    /// </summary>
    private void OpenPanelAnim()
    {
        SoundHelper.PlaySound("small_game_show");
        // A scale of Vector3.forward zeroes x and y, so the view starts collapsed at the trigger
        // button and grows from there.
        viewRect.localScale = Vector3.forward;
        viewRect.position = triggerBtn.transform.position;
        panel.gameObject.SetActive(true);
        // The panel catches clicks over the scene behind it while open; this is turned off when
        // the close animation completes.
        panel.raycastTarget = true;
        // Zero-duration fades set both alphas to 0 at once, so the fade-in starts from invisible.
        panel.DOFade(0, 0);
        viewCanvasGroup.DOFade(0, 0);
        // Killing the previous sequence stops a close still in progress from hiding the panel
        // after it has been reopened.
        showAnimSeq?.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(1, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(Vector3.forward, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
    }

    /// <summary>
    /// 关闭界面动画
    /// </summary>
    private void ClosePanelAnim(Action endCallback = null)
    {
        SoundHelper.PlaySound("small_game_hide");
        showAnimSeq?.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(0f, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
        showAnimSeq.OnComplete(() =>
        {
            endCallback?.Invoke();
            panel.raycastTarget = false;
            panel.gameObject.SetActive(false);
        });
    }

    private void AddButtonEvt()
    {
        triggerBtn.onClick.AddListener(OpenPanel);
        closeBtn.onClick.AddListener(OnCloseBtnClicked);
    }

    private void RemoveButtonEvt()
    {
        triggerBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }

    private void OnCloseBtnClicked()
    {
        // After a win, Win closes the panel itself, so the close button does nothing.
        if (isWinThisGame)
        {
            return;
        }
        ClosePanelAnim();
    }

    private void OnDestroy()
    {
        RemoveButtonEvt();
    }
}
