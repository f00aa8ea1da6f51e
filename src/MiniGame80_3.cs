/*
 * Waits for the fluorescence trigger to call back. It then moves the hook to local Y -60 over 0.75
 * s, pauses 0.85 s and declares the stage won.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;

public class MiniGame80_3 : MonoBehaviour
{
    [SerializeField] private RectTransform hookRect;
    [SerializeField] private FluorescenceTrigger trigger;
    [SerializeField] private StageBase stageBase;
    private void Start()
    {
        // Assigning callBack replaces whatever handler was set before.
        trigger.callBack = DoHookMoveAnim;
    }

    void DoHookMoveAnim()
    {
        var sq = DOTween.Sequence();
        sq.Append(hookRect.DOLocalMoveY(-60f, 0.75f).SetEase(Ease.InSine));
        sq.AppendInterval(0.85f);
        sq.OnComplete(stageBase.Win);
    }
}
