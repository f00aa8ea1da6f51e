/*
 * Registers two reactions in the inherited multipleActions: copperBlock maps to revealing
 * copperWater, and iceBlock maps to revealing water.
 */
using DG;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 锅
/// </summary>
public class Pan_102 : MultipleTriggerElement
{
    [SerializeField]
    private GameObject copperBlock;
    [SerializeField]
    private GameObject iceBlock;
    [SerializeField]
    private Element copperWater;
    [SerializeField]
    private Element water;

    public override void AddMultipleActions()
    {
        multipleActions.Add(copperBlock, Action1);
        multipleActions.Add(iceBlock, Action2);
    }

    /// <summary>
    /// Each action activates its result element and invokes that element's click handler with null
    /// event data.
    /// </summary>
    private void Action1()
    {
        copperWater.gameObject.SetActive(true);
        copperWater.OnPointerClick(null);
    }

    private void Action2()
    {
        water.gameObject.SetActive(true);
        water.OnPointerClick(null);
    }
    
}
