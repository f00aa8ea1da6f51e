/*
 * Once the switch object is active, one click on its base plays a 2.35 s sequence and then wins
 * the stage. The switch scales to 1, there is a pause, the ladder moves to the target point's
 * world position, and there is a second pause.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame84_3 : MonoBehaviour
{
    [SerializeField] private RectTransform switchRect;
    [SerializeField] private Button switchBaseBtn;
    [SerializeField] private RectTransform ladderRect;
    [SerializeField] private RectTransform ladderTargetPoint;
    [SerializeField] private StageBase stageBase;
    private bool isWin;

    void Start()
    {
        this.switchBaseBtn.onClick.AddListener(this.OnSwitchBaseBtnClick);
    }

    void OnSwitchBaseBtnClick()
    {
        if (this.isWin || !this.switchRect.gameObject.activeSelf)
        {
            return;
        }
        
        // isWin is set before the animation starts, so clicks during or after it are ignored and
        // Win runs only once.
        this.isWin = true;
        var sequence = DOTween.Sequence();
        sequence.Append(this.switchRect.DOScale(1f, 0.85f).SetEase(Ease.InOutSine));
        sequence.AppendInterval(0.25f);
        sequence.Append(this.ladderRect.DOMove(this.ladderTargetPoint.position, 1).SetEase(Ease.InSine));
        sequence.AppendInterval(0.25f);
        sequence.OnComplete(() =>
        {
            this.stageBase.Win();
        });
    }
}
