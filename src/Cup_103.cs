/*
 * Builds the cup from two items. Using the patch or the glue each shows its own overlay, and the
 * cup element appears once both overlays are active, in either order.
 */
using UnityEngine;
using DG.Tweening;
using Escape.Core;

public class Cup_103 : MultipleTriggerElement
{
    [SerializeField] private GameObject patch;
    [SerializeField] private GameObject glue;
    [SerializeField] private GameObject cupPatch;
    [SerializeField] private GameObject cupGlue;
    [SerializeField] private Element cup;

    public override void AddMultipleActions()
    {
        multipleActions.Add(patch, Action1);
        multipleActions.Add(glue, Action2);
    }

    private void Action1()
    {
        cupPatch.SetActive(true);
        ShowCup();
    }

    private void Action2()
    {
        cupGlue.SetActive(true);
        ShowCup();
    }

    private void ShowCup()
    {
        // Checking activeSelf on both overlays lets either action be the one that completes the
        // cup.
        if (cupPatch.activeSelf && cupGlue.activeSelf)
        {
            cup.gameObject.SetActive(true);
        }
    }
}
