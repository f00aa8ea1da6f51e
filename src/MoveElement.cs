/*
 * When another element is combined with this one, moveTransform tweens by movePos from its current
 * local position over 0.5s. The combined element itself is not read.
 */
using UnityEngine;
using DG.Tweening;
using Escape.Core;

public class MoveElement : Element
{
    [SerializeField] private Transform moveTransform;
    [SerializeField] private Vector2 movePos;

    public override void CombineElement(Element element)
    {
        Vector3 doorPos = moveTransform.localPosition;
        // The sum is a Vector2, so the target's z becomes 0.
        moveTransform.DOLocalMove(new Vector2(doorPos.x, doorPos.y) + movePos, 0.5f);
    }
}
