/*
 * Lets the combine happen only once, then forwards the same element to the linked elementItem when
 * one is assigned.
 */
using Escape.Core;
using UnityEngine;

public class MoreItemElement : Element
{
    [SerializeField] private Element elementItem;
    [SerializeField] private Element[] moreElement;
    bool isCombined = false;
    public override void CombineElement(Element element)
    {
        if (isCombined)
            return;

        isCombined = true;
        base.CombineElement(element);

        if (null != elementItem)
        {
            elementItem.CombineElement(element);
        }
    }
}
