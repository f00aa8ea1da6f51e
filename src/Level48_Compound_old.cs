/*
 * Finishes a repair once two items have been used on it. The brush shows the glue layer and the
 * fragment shows the fracture layer, and each use adds one to progress. When progress reaches 2,
 * CheckOver swaps both layers for the finished image, destroys the collider and disables this
 * component.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level48_Compound_old: MultipleTriggerElement
{
    [SerializeField]
    private GameObject brush;
    [SerializeField]
    private GameObject fragment;

    [SerializeField]
    private Image glue;
    [SerializeField]
    private Image fracture;
    [SerializeField]
    private Image wellCompound;

    [SerializeField]
    private BoxCollider2D _collider2D;

    private int progress = 0;

    public override void AddMultipleActions()
    {
        multipleActions.Add(brush, DoBrushAction);
        multipleActions.Add(fragment, DoFragmentAction);
    }

    private void DoBrushAction()
    {
        glue.gameObject.SetActive(true);
        progress += 1;
        CheckOver();
    }

    private void DoFragmentAction()
    {
        fracture.gameObject.SetActive(true);
        progress += 1;
        CheckOver();
    }


    private void CheckOver()
    {
        // Counts calls rather than distinct items, so any two uses complete the repair.
        if (progress >= 2)
        {
            wellCompound.gameObject.SetActive(true);
            fracture.gameObject.SetActive(false);
            glue.gameObject.SetActive(false);
            Destroy(_collider2D);
            enabled = false;
        }
    }
}
