/*
 * Advances the guide by dispatching GuideLevel with Step + 1 (Step 2 sends 3) before the normal
 * element handling runs.
 */
using Core;
using Core.Events;
using UnityEngine.EventSystems;

public class GuideLevelElement : Escape.Core.Element
{
    [UnityEngine.SerializeField]
    private int Step;

    public override void OnPointerClick(PointerEventData eventData)
    {
        // A click counts only on a collectible, or on an Affected element while the selected item
        // has this element's id; combining always counts.
        if (isCollectible)
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.GuideLevel, Step + 1);
        }
        else if (elementType == Escape.Core.ElementType.Affected &&
                 Escape.Core.StageBase.Instance.BaseChooseItem != null &&
                 Escape.Core.StageBase.Instance.BaseChooseItem.id == id)
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.GuideLevel, Step + 1);
        }

        base.OnPointerClick(eventData);
    }


    public override void CombineElement(Escape.Core.Element element)
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.GuideLevel, Step + 1);
        base.CombineElement(element);
    }
}
