/*
 * Handles clicks on a scene element. Affected elements and doors go to the stage to be combined.
 * Collectible elements are put into the item bar, and collected ones are selected there. The
 * collectEnd flag blocks new clicks until a 1.6 second timer sets it back. Combining with this
 * element plays the configured ElementAction, whose base version does nothing.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionElement : Element
{
    [SerializeField]
    private ElementAction elementAction;
    [SerializeField]
    private bool notDestroy;

    public override void CombineElement(Element element)
    {
        elementAction.PlayElementAction();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isDragging) return;
        if (this.collectEnd == false) return;

        if (elementType == ElementType.Affected || elementType == ElementType.Door)
        {
            StageBase.Instance.CombineElements(this, notDestroy);
            return;
        }

        if (isCollectible && !isCollected)
        {
            // When the bar is full, a one-second toast is shown and the element stays collectible,
            // so a later click can try again.
            if (!StageBase.Instance.BaseItemBar.HaveSpace())
            {
                DialogManager.ShowDialog(DialogType.Toast, new ToastContext("The prop bars are full.", 1f, null), DialogShowOption.STACK);
                return;
            }

            this.collectEnd = false;
            isCollected = true;
            isDraggable = true;
            isCollectible = false;

            // The flags change before CollectItem. Once the timer reopens clicks, the next click
            // selects the item instead of collecting it again.
            CollectItem();
            Timer.Schedule(1.6f, () =>
            {
                collectEnd = true;
            }, this);
        }
        else if (isCollected)
        {
            this.collectEnd = false;

            StageBase.Instance.ChooseItem(this, true);
            Timer.Schedule(1.6f, () =>
            {
                collectEnd = true;
            }, this);
            this.collectEnd = true;
        }
        else
        {
            this.collectEnd = true;
        }
    }
}

public class ElementAction : MonoBehaviour
{
    public virtual void PlayElementAction()
    {

    }
}
