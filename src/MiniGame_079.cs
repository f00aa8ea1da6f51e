/*
 * Opens the mini game panel from the open button's position: scaling to full size, moving to
 * `movePos` in local space and fading in all run together over 0.5 s. The sequence then calls
 * AfterOpen.
 */
using UnityEngine;
using DG.Tweening;

public class MiniGame_079 : MiniGame
{

    [SerializeField]
    Vector2 movePos;

    protected override void OpenRect(RectTransform rect, CanvasGroup group)
    {
        rect.gameObject.SetActive(true);
        rect.position = UnityUtil.V3ToV2(openBtn.GetComponent<RectTransform>().position);
        stateSequence = ResetSequence(stateSequence);
        stateSequence.Append(rect.DOScale(1f, 0.5f));
        stateSequence.Join(rect.DOLocalMove(movePos, 0.5f));
        stateSequence.Join(group.DOFade(1f, 0.5f));
        stateSequence.OnComplete(AfterOpen);
    }
}
