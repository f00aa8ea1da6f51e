/*
 * When played, shows an item and slides moveTransfrom 300 units down over half a second, measured
 * from wherever it currently sits.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_109 : ElementAction
{
    [SerializeField]
    private GameObject showItem;
    [SerializeField]
    private Transform moveTransfrom;

    public override void PlayElementAction()
    {
        showItem.gameObject.SetActive(true);
        moveTransfrom.DOLocalMoveY((moveTransfrom.localPosition.y - 300f), 0.5f);
    }
}
