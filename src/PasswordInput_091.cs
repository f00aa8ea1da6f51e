/*
 * Two trigger blocks each reveal one show block and set a flag. Once both flags are set, the mini
 * game closes if it is assigned, and a timer owned by this component wins the stage 0.4 s later.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class PasswordInput_091 : MultipleTriggerElement
{

    [SerializeField] private GameObject block_1;
    [SerializeField] private GameObject block_2;
    [SerializeField] private GameObject[] showBlocks;

    [SerializeField] private MiniGame miniGame;

    private bool showBlock_1;
    private bool showBlock_2;

    public override void AddMultipleActions()
    {
        multipleActions.Add(block_1, Action1);
        multipleActions.Add(block_2, Action2);
    }

    private void Action1()
    {
        showBlocks[0].SetActive(true);
        showBlock_1 = true;
        CheckSuccess();
    }

    private void Action2()
    {
        showBlocks[1].SetActive(true);
        showBlock_2 = true;
        CheckSuccess();
    }

    private void CheckSuccess()
    {
        // The two actions can fire in either order, and the same action firing twice cannot meet
        // the condition on its own.
        if (showBlock_1 && showBlock_2)
        {
            if (null != miniGame)
            {
                miniGame.Close();
            }
            Timer.Schedule(0.4f, () => { StageBase.Instance.Win(); }, this);
        }
    }
}
