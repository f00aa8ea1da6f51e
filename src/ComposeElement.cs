/*
 * On combine, shows the configured objects and hides closeItem. It then calls the click-scale
 * animation's close and remove methods, clicks collectItem with no pointer data, and dispatches
 * MiniGame_Succeed_CallBack with this object.
 */
using Core;
using Core.Events;
using Escape.Core;
using UnityEngine;

public class ComposeElement : Escape.Core.Element
{
    [SerializeField]
    private GameObject closeItem;
    [SerializeField]
    private GameObject showItem;
    [SerializeField]
    private GameObject[] showItems;
    [SerializeField]
    private ClickScaleAnim clickScaleAnim;
    [SerializeField]
    private Element collectItem;

    public override void CombineElement(Element element)
    {
        if (null != showItem)
        {
            showItem.SetActive(true);
        }
        if (showItems != null)
        {
            foreach (var item in showItems)
            {
                item.SetActive(true);
            }
        }
        if (null != closeItem)
        {
            closeItem.SetActive(false);
        }
        if (null != clickScaleAnim)
        {
            clickScaleAnim.OnCloseClicked();
            clickScaleAnim.RemoveButtonClicked();
        }
        // collectItem must be assigned, since it is used without the null checks the other fields
        // get, and its click handler receives null event data.
        collectItem.OnPointerClick(null);
        Reg.EventDispatcher.DispatchEvent(AppEventType.MiniGame_Succeed_CallBack, gameObject);
    }
}
