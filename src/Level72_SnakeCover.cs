/*
 * Element whose click is ignored while it is dragging or during a collect. Door and Affected
 * elements combine instead. An uncollected item with bar space becomes draggable, enables btn, is
 * collected through CollectItem, and blocks further clicks for 1.6 s; if the bar is full, a toast
 * is shown.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level72_SnakeCover : Element
{
	[SerializeField] private Button btn;
	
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


        if (elementType == ElementType.Door || elementType == ElementType.Affected)
        {
            StageBase.Instance.CombineElements(this);
            return;
        }

        if (isCollectible && !isCollected)
        {
	        if (!StageBase.Instance.BaseItemBar.HaveSpace())
	        {
				DialogManager.ShowDialog(DialogType.Toast, new ToastContext("The prop bars are full."), DialogShowOption.STACK);
		        return;
	        }			
            collectEnd = false;
            isCollected = true;
			isDraggable = true;
			isCollectible = false;
			btn.enabled = true;

            CollectItem();

            Timer.Schedule(1.6f, () =>
            {
	            collectEnd = true;
            },this);
        }
        else
        {
            collectEnd = true;
        }
	}

}
