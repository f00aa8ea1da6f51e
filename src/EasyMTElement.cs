/*
 * Pairs each listed element with the open object at the same list position, so combining that
 * element activates it.
 */
using System.Collections.Generic;
using UnityEngine;
using Escape.Core;

public class EasyMTElement : MultipleTriggerElement
{
    [SerializeField] List<Element> elements;
    [SerializeField] List<GameObject> openObjects;

    public override void AddMultipleActions()
    {
        foreach (var item in elements)
        {
            multipleActions.Add(item.gameObject, () => { OpenTargets(elements.IndexOf(item)); });
        }
    }

    void OpenTargets(int index)
    {
        // openObjects needs an entry at every index of elements; the two lists are matched by
        // position.
        openObjects[index].gameObject.SetActive(true);
    }

}
