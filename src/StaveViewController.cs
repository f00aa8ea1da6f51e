/*
 * Shows a stave panel that flies out from a trigger button and back, and reveals a wall stave with
 * notes when a fluorescence trigger fires. Start records the view's resting pose, hides the panel
 * and the note group, and wires the buttons and the trigger callback. Open and close animations
 * share one sequence field, and each kills the previous one before starting.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 音阶感应器界面
/// </summary>
public class StaveViewController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup selfCanvasGroup;
    [SerializeField]
    private Button triggerBtn;

    [SerializeField]
    private Image panel;

    [SerializeField]
    private CanvasGroup viewCanvasGroup;
    [SerializeField]
    CanvasGroup noteCanvasGroup;

    [SerializeField]
    private RectTransform viewRect;

    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    GameObject StaveWithNote_OnWall;

    [SerializeField]
    FluorescenceTrigger fluorescenceTrigger;

    private Sequence showAnimSeq;

    private Vector3 origViewPos;
    private Vector3 origViewScale;

    //音符是否全部显示
    public bool isAllNoteShow;

    protected virtual void Start()
    {
        // Assigning the callback replaces whatever the trigger held before.
        fluorescenceTrigger.callBack = OnStaveWithNoteOpen;
        AddButtonEvt();
        //记录面板原始位置
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;
        panel.gameObject.SetActive(false);
        // Notes start transparent so that OnStaveWithNoteOpen can fade them to full alpha over
        // 0.75 s.
        noteCanvasGroup.alpha = 0;
    }

    /// <summary>
    /// 当荧光触发剩下全部的音符
    /// </summary>
    void OnStaveWithNoteOpen()
    {
        StaveWithNote_OnWall.SetActive(true);
        noteCanvasGroup.DOFade(1, 0.75f).SetEase(Ease.InSine);
    }

    protected virtual void OpenPanel()
    {
        //点击开启按钮
        SoundHelper.PlaySound("item_click_down");

        OpenPanelAnim();
    }

    protected virtual void OpenPanelAnim()
    {
        SoundHelper.PlaySound("small_game_show");

        // Vector3.forward collapses width and height to zero; over 0.5 s the view then moves and
        // scales from the trigger button back to the pose recorded in Start, while the backdrop
        // fades to 0.65 alpha.
        this.viewRect.localScale = Vector3.forward;
        this.viewRect.position = this.triggerBtn.transform.position;

        this.panel.gameObject.SetActive(true);
        this.panel.raycastTarget = true;
        // Zero-duration fades reset both alphas at once, so each open starts transparent.
        this.panel.DOFade(0f, 0f);
        this.viewCanvasGroup.DOFade(0f, 0f);
        this.showAnimSeq?.Kill();
        this.showAnimSeq = null;
        this.showAnimSeq = DOTween.Sequence();
        this.showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
        this.showAnimSeq.Join(viewCanvasGroup.DOFade(1f, 0.5f));
        this.showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
        this.showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
    }

    /// <summary>
    /// Each call plays the sound and starts a new 0.5 s tween from the current values, ending with
    /// the panel switched off and its raycasts cleared.
    /// </summary>
    protected virtual void ClosePanelAnim(Action endCallback = null)
    {
        //播放关闭音效
        SoundHelper.PlaySound("small_game_hide");

        this.showAnimSeq?.Kill();
        this.showAnimSeq = null;
        this.showAnimSeq = DOTween.Sequence();
        this.showAnimSeq.Append(panel.DOFade(0f, 0.5f));
        this.showAnimSeq.Join(viewCanvasGroup.DOFade(0f, 0.5f));
        this.showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
        this.showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
        this.showAnimSeq.OnComplete(() =>
        {
            // The optional callback runs before the panel is switched off.
            if (endCallback != null)
                endCallback();

            // raycastTarget is cleared on close and set again when the panel opens.
            panel.raycastTarget = false;
            this.panel.gameObject.SetActive(false);
        });
    }

    protected virtual void AddButtonEvt()
    {
        this.triggerBtn.onClick.AddListener(OpenPanel);
        this.closeBtn.onClick.AddListener(OnCloseBtnClicked);
    }

    protected virtual void RemoveButtonEvt()
    {
        this.triggerBtn.onClick.RemoveAllListeners();
        this.closeBtn.onClick.RemoveAllListeners();
    }

    protected virtual void OnCloseBtnClicked()
    {
        this.ClosePanelAnim();
    }

    protected virtual void OnDestroy()
    {
        RemoveButtonEvt();
    }
}
