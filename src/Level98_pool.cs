/*
 * Registers handlers so that the paper and the liquid medicine objects each forward to the
 * matching method of the mini game when they trigger this element.
 */
using UnityEngine;
using Escape.Core;

public class Level98_pool : MultipleTriggerElement
{
    [SerializeField] private GameObject paper = null;
    [SerializeField] private GameObject liquidMedicine = null;

    [SerializeField] private MIniGame98_2 miniGame = null;

    public override void AddMultipleActions()
    {
        multipleActions.Add(paper, OnTriggerPaper);
        multipleActions.Add(liquidMedicine, OnLiquidMedicine);
    }

    private void OnTriggerPaper()
    {
        miniGame.AddPaper();
    }

    private void OnLiquidMedicine()
    {
        miniGame.AddLiquidMedicine();
    }
}
