/*
 * Handles clicks on a paper element. Clicks are ignored while dragging or until the previous
 * collect or choose step has finished. Affected and Door types combine with the selected item, a
 * collectible paper not yet collected goes into the item bar, and a paper already collected is
 * chosen.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;

public class Level94_paper : Element
{
    [SerializeField] public int paperId;
    [SerializeField] private Level94_Copier _copier;

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isDragging)
            return;

        if (!collectEnd) return;

        //combine

        if (elementType == ElementType.Affected || elementType == ElementType.Door)
        {
            StageBase.Instance.CombineElements(this, false);
            return;
        }

        //if can collect
        if (isCollectible && !isCollected)
        {
            // A full bar only shows a toast and leaves every flag unchanged, so the paper stays
            // collectible.
            if (!StageBase.Instance.BaseItemBar.HaveSpace())
            {
                DialogManager.ShowDialog(DialogType.Toast, new ToastContext("The prop bars are full.", 1), DialogShowOption.STACK);
                return;
            }

            // The flags are set before CollectItem, and collectEnd blocks further clicks for 1.6 s
            // until the timer tied to this component restores it.
            collectEnd = false;
            isCollected = true;
            isDraggable = true;
            isCollectible = false;

            CollectItem();

            Timer.Schedule(1.6f, () => { collectEnd = true; }, this);
        }
        else if (isCollected)
        {
            collectEnd = false;
            StageBase.Instance.ChooseItem(this, true);
            Timer.Schedule(1.6f, () => { collectEnd = true; }, this);
            collectEnd = true;
        }
        else
        {
            collectEnd = true;
        }
    }
}
