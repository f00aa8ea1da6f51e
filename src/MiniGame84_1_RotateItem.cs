/*
 * One dial of the rotation puzzle. Init sets its id, step angle and callback, and resets it to
 * index 0 and zero rotation. Each click advances the direction index with wraparound and animates
 * the dial clockwise to that step. When the turn finishes, the dial reports its id to the owner.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame84_1_RotateItem : MonoBehaviour
{
    public int ID { get; private set; }
    public int CurDirectIndex { get; private set; }
    [SerializeField] RectTransform selfRect;
    public RectTransform SelfRect => selfRect;
    [SerializeField] Image triggerImage;
    [SerializeField] Button triggerBtn;
    public bool isSuccess;
    Action<int> triggerBtnEvt;
    float TurnAngleOnClick;
    Sequence turnRotateAnimSeq;
    public int MaxClickTimesEachCircle { get; private set; }

    public void Init(int id, int maxClickEachCircle, Action<int> triggerBtnEvt = null)
    {
        ID = id;
        // For example, 4 clicks per circle gives 90° per click.
        TurnAngleOnClick = 360f / maxClickEachCircle;
        MaxClickTimesEachCircle = maxClickEachCircle;
        this.triggerBtnEvt = triggerBtnEvt;
        CurDirectIndex = 0;
        selfRect.rotation = Quaternion.Euler(Vector3.zero);
        // Each call adds another listener, so Init is meant to run once per item.
        triggerBtn.onClick.AddListener(OnTriggerBtnClick);
    }

    void OnTriggerBtnClick()
    {
        if (isSuccess) return;
        CurDirectIndex++;
        // Wraps after the last position; for example, with 4 positions, 3 goes back to 0.
        if (CurDirectIndex > MaxClickTimesEachCircle - 1)
        {
            CurDirectIndex = 0;
        }
        turnRotateAnimSeq.Kill();
        turnRotateAnimSeq = null;
        turnRotateAnimSeq = DOTween.Sequence();
        // The target angle is absolute (index times step), so index 0 returns to 0°. A negative Z
        // turns the dial clockwise on screen.
        turnRotateAnimSeq.Append(selfRect.DOLocalRotate(new Vector3(0f, 0f, -CurDirectIndex * TurnAngleOnClick), 0.35f).SetEase(Ease.InOutSine));
        // A killed turn does not fire OnComplete, so when clicks interrupt each other, only the
        // last turn reports.
        turnRotateAnimSeq.OnComplete(() =>
        {
            triggerBtnEvt?.Invoke(ID);
        });
    }

    private void OnDestroy()
    {
        triggerBtn.onClick.RemoveAllListeners();
    }

}
