/*
 * Keeps an element after combining by passing true to the stage combine calls. Clicks are ignored
 * while collectEnd is false, which covers the collect animation. When a collected item is dropped
 * on another element, it combines with it and slides back to its local origin.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;

public class NotDestroyElement : Element
{
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isDragging)
        {
            return;
        }
        if (!collectEnd)
        {
            return;
        }
        if (elementType == ElementType.Affected)
        {
            StageBase.Instance.CombineElements(this, true);
        }
        else if (isCollectible && !isCollected)
        {
            collectEnd = false;
            isCollected = true;
            isDraggable = true;
            isCollectible = false;
            CollectItem();
            // collectEnd turns true again 1.6 s after collecting, so clicks during that time are
            // dropped.
            Timer.Schedule(1.6f, () => collectEnd = true, this);
        }
        else if (isCollected)
        {
            StageBase.Instance.ChooseItem(this);
            collectEnd = true;
        }
        else
        {
            collectEnd = true;
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        // Recomputed on every drag because collecting clears isCollectible, which switches the
        // reference from the canvas to the current parent.
        parentRectTransform = isCollectible ? canvas.transform as RectTransform : rectTransform.parent.GetComponent<RectTransform>();
        base.OnDrag(eventData);

    }

    public override void EndDragHitItemCallBack(Element hitItem, ref bool needCancelDrag)
    {
        if (isCollected)
        {
            needCancelDrag = false;
            StageBase.Instance.CombineElements(hitItem, this, true);
            this.transform.DOLocalMove(Vector3.zero, 0.5f);
        }
    }
}
