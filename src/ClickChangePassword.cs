/*
 * Drives a digit-combination lock shown in a popup panel. Awake builds the answer table and wires
 * the buttons. The trigger button grows the view out of its own position. Each item click advances
 * that item's digit and then re-checks every item against the table. A full match sets isWin,
 * which freezes further clicks, and starts the close animation. After that animation it waits
 * briefly, hides the items and reports the stage win. showAnimSeq is the single tween shared by
 * open and close, so each one kills the other before it starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ClickChangePassword : MonoBehaviour
{
    [SerializeField] private ClickChangePasswordItem[] changePasswordItems;
    [SerializeField] private Escape.Core.Door door;
    [SerializeField] private Button triggerBtn;
    [SerializeField] private Image panel;
    [SerializeField] private CanvasGroup viewCanvasGroup;
    [SerializeField] private RectTransform viewRect;
    [SerializeField] private Button closeBtn;

    [Header("Answer")]
    [SerializeField] private List<int> itemIdList;
    [SerializeField] private List<int> answerNumList;


    private Sequence showAnimSeq;
    private Vector3 origViewPos;
    private Vector3 origViewScale;
    private bool isWin = false;
    private bool isClose = false;

    private Dictionary<int, int> answerInfoDict;

    protected virtual void Awake()
    {
        // Init runs before the original view position and scale are captured, and the panel is
        // hidden only after that capture, so the values come from the scene layout.
        Init();
        AddButtonEvt();
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;
        panel.gameObject.SetActive(false);
    }

    protected virtual void Init()
    {
        // Each item's ID is its array index, so itemIdList entries must be indices into
        // changePasswordItems.
        for (int i = 0; i < changePasswordItems.Length; i++)
        {
            changePasswordItems[i].InitItem(i, OnItemBtnClick);
            changePasswordItems[i].ChangeAnswer(0);
        }
        answerInfoDict = new Dictionary<int, int>();
        // On a mismatched or empty setup the dictionary stays empty, CheckAnswer never succeeds
        // and the puzzle cannot be won. A duplicate ID in itemIdList makes Dictionary.Add throw.
        if (itemIdList.Count != answerNumList.Count || itemIdList.Count != changePasswordItems.Length || itemIdList.Count == 0)
        {
            Debug.LogError("答案设置错误，请检查答案");
            return;
        }
        for (int i = 0; i < itemIdList.Count; i++)
        {
            answerInfoDict.Add(itemIdList[i], answerNumList[i]);
        }
    }

    protected virtual void OnItemBtnClick(int itemID)
    {
        if (isWin){ return; }
        SoundHelper.PlaySound("item_click_hard");
        // Digits cycle 0 to 9: a 9 becomes 10 here and wraps to 0 on the next line.
        int answer = changePasswordItems[itemID].AnswerID + 1;
        answer = answer >= 10 ? 0 : answer;
        changePasswordItems[itemID].ChangeAnswer(answer);

        // Returns at the first item whose digit does not match, so the win is reached only when
        // every item matches.
        for (int i = 0; i < changePasswordItems.Length; i++)
        {
            if (!CheckAnswer(changePasswordItems[i].ItemID, changePasswordItems[i].AnswerID)){ return; }
        }
        // Set before OnWinner so clicks during the close animation are ignored.
        isWin = true;
        OnWinner();
    }

    protected virtual bool CheckAnswer(int itemID, int answerID)
    {
        if (answerInfoDict.ContainsKey(itemID) && answerInfoDict[itemID] == answerID){ return true; }
        return false;
    }

    protected virtual void OnWinner()
    {
        SoundHelper.PlaySound("small_game_success");
        ClosePanelAnim(() =>
        {
            Sequence seq = DOTween.Sequence();
            // The 0.25 s pause starts only after the close animation finishes, because this code
            // runs in the close callback.
            seq.AppendInterval(0.25f);
            seq.AppendCallback(() =>
            {
                foreach (ClickChangePasswordItem item in changePasswordItems)
                {
                    item.gameObject.SetActive(false);
                }
                Escape.Core.StageBase.Instance.Win();
            });
        });
    }

    protected virtual void OpenPanel()
    {
        SoundHelper.PlaySound("item_click_down");
        OpenPanelAnim();
    }

    protected virtual void OpenPanelAnim()
    {
        isClose = false;
        SoundHelper.PlaySound("small_game_show");
        // Vector3.forward is (0,0,1), which collapses the view in x and y so it can grow out of
        // the trigger button's spot.
        viewRect.localScale = Vector3.forward;
        viewRect.position = triggerBtn.transform.position;
        panel.gameObject.SetActive(true);
        panel.raycastTarget = true;
        // Zero-length fades snap the panel and view to transparent before the fade-in.
        panel.DOFade(0, 0);
        viewCanvasGroup.DOFade(0, 0);
        // Killing the running close tween keeps it from fighting this open tween.
        showAnimSeq.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(1, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
    }

    protected virtual void ClosePanelAnim(System.Action endCallback = null)
    {
        // Guards against a second close from the close button, which would restart the tween; a
        // win's close still runs, so its callback reports the win.
        if (isClose && endCallback == null){ return; }
        isClose = true;
        SoundHelper.PlaySound("small_game_hide");
        showAnimSeq.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(0, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
        // The callback runs before the panel is deactivated.
        showAnimSeq.OnComplete(() =>
        {
            endCallback?.Invoke();
            panel.raycastTarget = false;
            panel.gameObject.SetActive(false);
        });
    }

    protected virtual void AddButtonEvt()
    {
        triggerBtn.onClick.AddListener(OpenPanel);
        closeBtn.onClick.AddListener(OnCloseBtnClicked);
    }

    protected virtual void RemoveButtonEvt()
    {
        // RemoveAllListeners also drops listeners that other code added to these buttons.
        triggerBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }

    protected virtual void OnCloseBtnClicked()
    {
        ClosePanelAnim();
    }

    protected virtual void OnDestroy()
    {
        RemoveButtonEvt();
    }
}
