/*
 * Base for a mini game panel that opens out of a button and closes back into it. Init attaches
 * Open and Close to the buttons. Both animations run on one shared sequence, which is replaced
 * each time. Subclasses report success through SucceedCallBack, which raises an event carrying
 * this gameObject, or end the stage with Win.
 */
using Core;
using Core.Events;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame : MonoBehaviour
{
    [Header("miniGame_1")]
    [SerializeField]
    protected Button openBtn;
    [SerializeField]
    protected Button closeBtn;
    [SerializeField]
    protected RectTransform game_Rect;
    [SerializeField]
    protected CanvasGroup myGroup;

    protected Sequence stateSequence;

    /// <summary>
    /// Called by StageBase.Awake for each listed mini game.
    /// </summary>
    public virtual void Init()
    {
        AddGameEvents();
    }

    protected virtual void OnDestroy()
    {
        RemoveGameEvents();
        stateSequence?.Kill();
    }

    protected virtual void AddGameEvents()
    {
        openBtn?.onClick.AddListener(Open);
        closeBtn?.onClick.AddListener(Close);
    }

    protected virtual void RemoveGameEvents()
    {
        // Removes every listener on both buttons, not only the ones added here.
        openBtn?.onClick.RemoveAllListeners();
        closeBtn?.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 点击小游戏
    /// </summary>
    public virtual void Open()
    {
        OpenRect(game_Rect, myGroup);

    }

    /// <summary>
    /// 退出小游戏
    /// </summary>
    public virtual void Close()
    {
        // Requires openBtn, since the panel shrinks back toward it.
        CloseRect(game_Rect, openBtn.GetComponent<RectTransform>(), myGroup);
    }

    protected virtual void AfterOpen()
    {

    }

    protected virtual void OpenRect(RectTransform rect, CanvasGroup group)
    {
        rect.gameObject.SetActive(true);
        // The panel starts at the open button, then moves to the world origin while it scales to 1
        // and fades in over 0.5 seconds; AfterOpen runs when all three finish.
        rect.position = UnityUtil.V3ToV2(openBtn.GetComponent<RectTransform>().position);
        stateSequence = ResetSequence(stateSequence);
        stateSequence.Append(rect.DOScale(1, 0.5f));
        stateSequence.Join(rect.DOMove(Vector2.zero, 0.5f));
        stateSequence.Join(group.DOFade(1, 0.5f));
        stateSequence.OnComplete(AfterOpen);
    }

    protected virtual void CloseRect(RectTransform rect, RectTransform endRect, CanvasGroup group)
    {
        stateSequence = ResetSequence(stateSequence);
        // Shrinks to zero while moving toward endRect in 0.3 seconds; the fade takes 0.5 seconds,
        // and the panel stays active afterwards.
        stateSequence.Append(rect.DOScale(0, 0.3f));
        stateSequence.Join(rect.DOMove(UnityUtil.V3ToV2(endRect.position), 0.3f));
        stateSequence.Join(group.DOFade(0, 0.5f));
    }

    protected virtual void SucceedCallBack()
    {
        // A SucceedCallBack listening for this event reacts only when this gameObject is its own.
        Reg.EventDispatcher.DispatchEvent(AppEventType.MiniGame_Succeed_CallBack, this.gameObject);
    }

    protected virtual void Win()
    {
        StageBase.Instance.Win();
        Close();
    }

    protected virtual Sequence ResetSequence(Sequence sequence)
    {
        // Killing the old sequence first stops an open tween and a close tween from running at the
        // same time.
        if (sequence != null)
        {
            sequence.Kill();
        }
        sequence = DOTween.Sequence();
        return sequence;
    }
}
