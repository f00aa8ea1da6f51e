/*
 * Plays this element's action: both images are enabled, the fire fades in over 0.4 s, and only
 * after that the sign fades in over 0.4 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ElementAction_079 : ElementAction
{
    [SerializeField]
    Image sign;
    [SerializeField]
    Image fire;

    public override void PlayElementAction()
    {
        sign.gameObject.SetActive(true);
        fire.gameObject.SetActive(true);

        fire.DOFade(1.0f, 0.4f).OnComplete(() => 
        {
            sign.DOFade(1.0f, 0.4f);
        });

    }
}
