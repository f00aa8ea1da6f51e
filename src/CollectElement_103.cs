/*
 * When another element is combined with this one, it reveals collectElement, invokes its click
 * handler with null event data, and hides closeItem if one is assigned.
 */
using Escape.Core;
using UnityEngine;

/// <summary>
/// 103天平仪器
/// </summary>
public class CollectElement_103 : Element
{
    [SerializeField]
    private Element collectElement = null;
    [SerializeField]
    private GameObject closeItem = null;

    public override void CombineElement(Element element)
    {
        collectElement.gameObject.SetActive(true);
        collectElement.OnPointerClick(null);
        if (null != closeItem)
        {
            closeItem.SetActive(false);
        }
    }
}
