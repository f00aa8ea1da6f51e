/*
 * A pop-up picture-code panel that the open button grows out from the button's position. Each slot
 * button cycles its picture, after which every slot's light shows whether it is right. When all
 * slots are right, the panel is latched as won, the controller's Electrify runs, the lights fade
 * fully in, the panel shrinks back and the door opens. The rest pose is read in Start, and the
 * slots are initialised on the first open.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class PicToPassword : MonoBehaviour
{
    [SerializeField] private Image panelBg;
    [SerializeField] private CanvasGroup viewCanvasGroup;
    [SerializeField] private RectTransform viewRect;
    [SerializeField] private Button closeBtn;

    [SerializeField] private Button openBtn;
    
    [SerializeField] private Sprite[] passwordSprites;

    /// <summary>
    /// Slot i drives lights[i], so lights needs at least as many entries.
    /// </summary>
    [SerializeField] private PassWordBtnItems[] PasswordBtnItems;
    
    [SerializeField] private Image[] lights;
    [SerializeField] private Door door;
    [SerializeField] private GameHUD gameHud;
    [SerializeField] private Level1_gameController controller;

    private Sequence showPanelAnimSeq;
    private Vector3 origViewPos;
    private Vector3 origViewScale;
    /// <summary>
    /// Set on each open to the open button's position; the close animation shrinks back to it.
    /// </summary>
    private Vector3 beginShowPos;
    private bool initializedView;

    private bool isWinner;

    private void Start()
    {
        AddButtonEvt();
        // Captured before any animation, because OpenPanelAnim moves and collapses the view to the
        // button.
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;
        panelBg.gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        SoundHelper.PlaySound("item_click_down");
        OpenPanelAnim();
        // Slots are set up only once, so reopening does not register their callbacks again. The
        // first check can already win if every slot starts correct.
        if (!initializedView)
        {
            InitShowView();
            initializedView = true;
        }
    }

    private void InitShowView()
    {
        for (int i = 0; i < PasswordBtnItems.Length; i++)
        {
            PasswordBtnItems[i].InitItem(i, OnItemTriggerBtnClick);
        }
        
        CheckAllAnswer();

    }

    private void OnItemTriggerBtnClick(int itemID)
    {
        if (isWinner)   return;
        
        SoundHelper.PlaySound("item_click_hard");
        
        // The next picture index wraps at the end: with three sprites, answer 2 becomes 3 and then
        // 0.
        int curAnswerId = PasswordBtnItems[itemID].AnswerID + 1;
        
        curAnswerId = curAnswerId >= passwordSprites.Length ? 0 : curAnswerId;
        
        PasswordBtnItems[itemID].ChangeAnswer(curAnswerId, passwordSprites[curAnswerId], curAnswerId.ToString());

        CheckAllAnswer();
    }

    private void CheckAllAnswer()
    {
        for (int i = 0; i < PasswordBtnItems.Length; i++)
        {
            if (PasswordBtnItems[i].IsCorrectAnswer())
            {
                lights[i].DOFade(1, 0.35f);
            }
            else
            {
                lights[i].DOFade(0, 0.15f);
            }
        }

        // Returns at the first wrong slot. The win branch below is reached at most once, because
        // isWinner then blocks further slot clicks.
        foreach (var item in PasswordBtnItems)
        {
            if (!item.IsCorrectAnswer())
            {
                return;
            }
        }
        
        isWinner = true;
        controller.Electrify();
        ShowWinnerAnim();
        
    }

    private void ShowWinnerAnim()
    {
        SoundHelper.PlaySound("small_game_success");

        Sequence seq = DOTween.Sequence();
        for (int i = 0; i < PasswordBtnItems.Length; i++)
        {
            var tempSeq = DOTween.Sequence();
            tempSeq.Append(lights[i].DOFade(1, 0.35f));
            // Every light fade is inserted at 0.15 seconds, so they all play together after a
            // short pause.
            seq.Insert(0.15f, tempSeq);
        }

        seq.OnComplete(() =>
        {
            ClosePanelAnim(() =>
            {
                Sequence openDoor = DOTween.Sequence();
                // The door opens 0.15 seconds after the panel has finished closing.
                openDoor.AppendInterval(0.15f);
                openDoor.AppendCallback(() =>
                {
                    door.Open();
                });
            });
        });
    }
    
    private void OpenPanelAnim()
    {
        SoundHelper.PlaySound("small_game_show");
        beginShowPos = openBtn.transform.position;
        // Vector3.forward has zero x and y, so the view starts collapsed at the button before
        // growing to origViewScale.
        viewRect.localScale = Vector3.forward;
        viewRect.position = beginShowPos;
        
        panelBg.gameObject.SetActive(true);
        panelBg.raycastTarget = true;
        viewRect.gameObject.SetActive(true);
        // Zero-duration fades set both alphas to 0 at once, so the fade-in starts from
        // transparent.
        panelBg.DOFade(0, 0);
        viewCanvasGroup.DOFade(0, 0);
        // Stops any open or close still running, so two sequences do not fight over the same
        // properties.
        showPanelAnimSeq.Kill();
        showPanelAnimSeq = null;
        showPanelAnimSeq = DOTween.Sequence();
        showPanelAnimSeq.Append(panelBg.DOFade(0.5f, 0.5f));
        showPanelAnimSeq.Join(viewCanvasGroup.DOFade(1, 0.5f));
        showPanelAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
        showPanelAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
    }
    
    private void ClosePanelAnim(System.Action endCallback = null)
    {
        SoundHelper.PlaySound("small_game_hide");
        showPanelAnimSeq.Kill();
        showPanelAnimSeq = null;
        showPanelAnimSeq = DOTween.Sequence();
        showPanelAnimSeq.Append(panelBg.DOFade(0f, 0.5f));
        showPanelAnimSeq.Join(viewCanvasGroup.DOFade(0, 0.5f));
        showPanelAnimSeq.Join(viewRect.DOMove(beginShowPos, 0.5f));
        showPanelAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
        showPanelAnimSeq.OnComplete(() =>
        {
            // The backdrop stops catching clicks and is hidden only after the fade-out ends; then
            // endCallback runs.
            panelBg.raycastTarget = false;
            panelBg.gameObject.SetActive(false);
            endCallback?.Invoke();
        });
    }

    private void AddButtonEvt()
    {
        openBtn.onClick.AddListener(OpenPanel);
        closeBtn.onClick.AddListener(OnCloseBtnClicked);
    }

    private void RemoveButtonEvt()
    {
        openBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }

    private void OnCloseBtnClicked()
    {
        // The close that follows the win carries the door's opening; a press must not cut it.
        if (isWinner && showPanelAnimSeq.IsPlaying())
        {
            return;
        }
        SoundHelper.PlaySound("item_click_down");
        ClosePanelAnim(null);
    }

    private void OnDestroy()
    {
        RemoveButtonEvt();
    }
}
