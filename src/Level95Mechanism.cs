/*
 * Maps each of three blocks to showing its matching open image and reporting one task to the
 * Level95GameCheck in the checkWin field.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level95Mechanism : MultipleTriggerElement
{
    [SerializeField] private Level95GameCheck checkWin;

    [SerializeField] private Image block1;
    [SerializeField] private Image block2;
    [SerializeField] private Image block3;
    [SerializeField] private Image block1_open;
    [SerializeField] private Image block2_open;
    [SerializeField] private Image block3_open;

    public override void AddMultipleActions()
    {
        multipleActions.Add(block1.gameObject, () => { OpenBlock(block1_open); });
        multipleActions.Add(block2.gameObject, () => { OpenBlock(block2_open); });
        multipleActions.Add(block3.gameObject, () => { OpenBlock(block3_open); });
    }

    private void OpenBlock(Image block_open)
    {
        block_open.gameObject.SetActive(true);
        // Each opened block adds one to the checker's count, and the checker wins the stage once
        // the count reaches four.
        checkWin.ReachNewMission();
    }
}
