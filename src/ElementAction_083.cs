/*
 * When the action plays, fades this image out over 0.2 s while revealing the linked element and
 * simulating a click on it.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_083 : ElementAction
{
    [SerializeField] Element element;
    [SerializeField] Image myImage;
    public override void PlayElementAction()
    {
        myImage.DOFade(0f, 0.2f);
        element.gameObject.SetActive(true);
        element.OnPointerClick(null);
    }
}
