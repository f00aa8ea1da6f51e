/*
 * Reveals the linked element, simulates a click on it, then collapses this object's scale.
 */
using Escape.Core;
using UnityEngine;

public class CollectGlass : ElementAction
{
    [SerializeField] Element element;

    public override void PlayElementAction()
    {
        element.gameObject.SetActive(true);
        element.OnPointerClick(null);
        // Vector3.forward is (0,0,1), so X and Y scale become zero.
        transform.localScale = Vector3.forward;
    }
}
