/*
 * Shows showItem, then raises the plug by 50 while fading it out over 0.4s. When the fade ends,
 * the key element receives a click with null event data.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Escape.Core;

public class ElementAction_105 : ElementAction
{
    [SerializeField] private Image plug;
    [SerializeField] private Element key;
    [SerializeField] private GameObject showItem;

    public override void PlayElementAction()
    {
        showItem.SetActive(true);
        plug.transform.DOLocalMoveY(plug.transform.localPosition.y + 50, 0.4f);
        plug.DOFade(0, 0.4f).OnComplete(()=> 
        {
            key.OnPointerClick(null);
        });
    }
}
