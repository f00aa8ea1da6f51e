/*
 * Swaps in the next prefab from a list each time it runs from the context menu, removing the prior
 * instance first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatePrefabs : MonoBehaviour
{
    [SerializeField] List<GameObject> targets;
    [SerializeField] Transform targetParent;
    [SerializeField] string name;
    GameObject target;
    int index = -1;

    [ContextMenu(" change style ")]
    public void ChangeStyle()
    {
        // Starting at -1 makes the first call pick 0, and with three targets 2 wraps back to 0;
        // the list must not be empty.
        index = (index + 1) % targets.Count;

        if (target != null)
        {
            DestroyImmediate(target.gameObject);
        }
        else if(transform.Find(name) != null)
        {
            DestroyImmediate(transform.Find(name).gameObject);
        }

        target = Instantiate(targets[index], targetParent);
        target.name = name;
        target.gameObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
    }

}
