/*
 * Spawns collected copies of an element template, either when triggered as an effect or when
 * clicked, with each path gated by its own flag and all of them limited by a pickup count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Escape.Core;

public class GetElement : ElectronicEffect, IPointerClickHandler
{
    [SerializeField]
    private Transform parent;
    [SerializeField]
    private Escape.Core.Element element;
    [SerializeField]//触发成功的标示
    private bool triggerActive;
    [SerializeField]//点击成功的标示
    private bool clickActive;
    [SerializeField]//取出的个数，-1为无限个
    private int pickupCount;
    [SerializeField]//自动关闭自身
    private bool closeSelf;

    public override void Callback()
    {
        // Runs only when triggerActive is set; closeSelf hides this object before the item is
        // spawned.
        if (!triggerActive)
        {
            return;
        }
        if (closeSelf)
        {
            this.gameObject.SetActive(false);
        }
        Pickup();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!clickActive)
        {
            return;
        }
        if (closeSelf)
        {
            this.gameObject.SetActive(false);
        }
        Pickup();
    }

    private void Pickup()
    {
        // Example: a count of 2 allows two pickups, after which this returns at once; a count of
        // -1 is never decremented.
        if (pickupCount == 0)
        {
            return;
        }
        if (pickupCount != -1)
        {
            pickupCount--;
        }
        // The copy takes this object's world position and goes straight into the bar through
        // StageCollect.
        var copy = GameObject.Instantiate(element, parent);
        copy.gameObject.SetActive(true);
        copy.transform.position = this.transform.position;
        copy.StageCollect();
    }
}
