/*
 * Provides a clickable ring that turns 36 degrees per click through ten positions, 0 to 9,
 * animating each turn with a DOTween sequence. After each turn it invokes the optional callback
 * with its ID and calls OnSuccess on RotateCircleOnDoor. IsEquation reports whether the click
 * count equals the target given to Init.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RotateCircleItem : MonoBehaviour
{
    [SerializeField] private RectTransform selfRect;
    [SerializeField] private Image triggerImage;
    [SerializeField] private Button triggerBtn;
    [SerializeField] private RotateCircleOnDoor rotateCircleOnDoor;

    private Action<int> triggerBtnEvt;

    public int ID { get; private set; }
    public int CurClickTimes { get; private set; }

    public int MaxClickTimesEachCircle { get; private set; }

    /// <summary>
    /// 单击产生的转动角度
    /// </summary>
    private float TurnAngleOnClick;

    /// <summary>
    /// 动画是否在播放
    /// </summary>
    private bool isAnimPlaying;

    private Sequence turnRotateAnimSeq;

    public void Init(int id, int maxClickEachCircle, Action<int> triggerBtnEvt = null)
    {
        this.ID = id;
        TurnAngleOnClick = 36;
        MaxClickTimesEachCircle = maxClickEachCircle;
        this.triggerBtnEvt = triggerBtnEvt;
        this.CurClickTimes = 0;
        this.selfRect.rotation = Quaternion.Euler(Vector3.zero);
        this.triggerBtn.onClick.AddListener(OnTriggerBtnClick);
        // Clicks register only on pixels with alpha of at least 0.1, so transparent areas of the
        // ring image don't catch taps.
        this.triggerImage.alphaHitTestMinimumThreshold = 0.1f;
    }

    private void OnTriggerBtnClick()
    {
        // Clicks during a turn are ignored; the flag is set by the sequence's first callback and
        // cleared on completion.
        if (isAnimPlaying)
        {
            return;
        }

        SoundHelper.PlaySound("item_open");
        CurClickTimes += 1;

        // The tenth click wraps, so count 9 becomes 10 and then 0, turning the ring back to 0
        // degrees.
        if (CurClickTimes > 9)
        {
            CurClickTimes = 0;
        }

        if (turnRotateAnimSeq != null)
        {
            turnRotateAnimSeq.Kill();
            turnRotateAnimSeq = null;
        }

        turnRotateAnimSeq = DOTween.Sequence();
        turnRotateAnimSeq.AppendCallback(() => { isAnimPlaying = true; });
        // The angle is absolute, so count 3 rotates to -108 degrees; FastBeyond360 is used only
        // when the target passed to Init is 1.
        turnRotateAnimSeq.Append(selfRect.DOLocalRotate(new Vector3(0, 0, -CurClickTimes * TurnAngleOnClick), 0.35f,
                MaxClickTimesEachCircle == 1 ? RotateMode.FastBeyond360 : RotateMode.Fast))
            .SetEase(Ease.InOutSine);

        turnRotateAnimSeq.OnComplete(() =>
        {
            isAnimPlaying = false;
            if (triggerBtnEvt != null)
            {
                triggerBtnEvt(ID);
            }

            this.rotateCircleOnDoor.OnSuccess();
        });
    }

    /// <summary>
    /// 当前item是否达到等式
    /// </summary>
    public bool IsEquation()
    {
        return CurClickTimes == MaxClickTimesEachCircle;
    }

    private void OnDestroy()
    {
        triggerBtn.onClick.RemoveAllListeners();
    }
}
