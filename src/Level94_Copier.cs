/*
 * Registers one action per item with the multiple-trigger base. Item_1 to item_3 each open their
 * own matching object, and every one of them also shows the shared paper.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level94_Copier : MultipleTriggerElement
{
    [SerializeField] private GameObject item_1;
    [SerializeField] private GameObject item_2;
    [SerializeField] private GameObject item_3;

    [SerializeField] private GameObject openItem_1;
    [SerializeField] private GameObject openItem_2;
    [SerializeField] private GameObject openItem_3;

    [SerializeField] private GameObject paper;

    public override void AddMultipleActions()
    {
        // Actions are keyed by the item GameObjects, and the order pairs item_n with openItem_n.
        multipleActions.Add(item_1, () => { OpenTarget(openItem_1); });
        multipleActions.Add(item_2, () => { OpenTarget(openItem_2); });
        multipleActions.Add(item_3, () => { OpenTarget(openItem_3); });
    }

    private void OpenTarget(GameObject target)
    {
        // The paper is switched on by any of the three actions, so it appears after the first one.
        target.gameObject.SetActive(true);
        paper.gameObject.SetActive(true);
    }
}
