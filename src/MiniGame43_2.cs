/*
 * Hides the weight image at start and waits for the fluorescence trigger. When the trigger fires,
 * a sound plays and the strut shrinks to 24 high over 0.55 seconds, and the stage is won when that
 * finishes.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;

public class MiniGame43_2:MonoBehaviour
{
    [SerializeField] private FluorescenceTrigger trigger;
    [SerializeField] private RectTransform structRect;
    [SerializeField] private RectTransform weightRect;
    [SerializeField] private StageBase stageBase;
    private void Start()
    {
        weightRect.gameObject.SetActive(false);
        trigger.callBack = OnTrigger;
    }

    private void OnTrigger()
    {
        SoundHelper.PlaySound("item_rock_move");
        var seq = DOTween.Sequence();
        seq.Append(structRect.DOSizeDelta(new Vector2(structRect.sizeDelta.x, 24), 0.55f)).SetEase(Ease.InSine);
        seq.OnComplete(stageBase.Win);
    }
}
