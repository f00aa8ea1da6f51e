/*
 * When played, activates showItem and declares the stage won through the shared StageBase
 * instance.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_113 : ElementAction
{
    [SerializeField]
    private GameObject showItem;

    public override void PlayElementAction()
    {
        showItem.SetActive(true);
        StageBase.Instance.Win();
    }
}
