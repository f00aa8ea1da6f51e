/*
 * Reacts to a combine by switching objects: openItems are shown, closeItem is hidden after
 * waitTime seconds, and closeItems are hidden at once. With isFade on, objects that carry an Image
 * also get a 0.35-second alpha tween.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class CloseElement : Escape.Core.Element
{
    [SerializeField]
    private GameObject[] openItems;
    [SerializeField]
    private GameObject closeItem;
    [SerializeField]
    private GameObject[] closeItems;

    [SerializeField]
    private bool isFade;

    [SerializeField]
    private float waitTime;

    public override void CombineElement(Element element)
    {
        if (openItems != null)
        {
            foreach (var openItem in openItems)
            {
                openItem.gameObject.SetActive(true);
                if (isFade && null != openItem.GetComponent<Image>())
                {
                    // The zero-length fade snaps alpha to 0, and its completion then tweens alpha
                    // to 1, so the shown item fades in from invisible.
                    openItem.GetComponent<Image>().DOFade(0, 0).OnComplete(() => {
                        openItem.GetComponent<Image>().DOFade(1, 0.35f);
                    } );
                }
            }
        }

        if (null != closeItem)
        {
            // Deactivation waits waitTime seconds while the fade below starts now, so a waitTime
            // of 0.35 lets the fade finish before the object disappears.
            Timer.Schedule(waitTime, () =>
            {
                closeItem.gameObject.SetActive(false);
            }, this);
            if (isFade && null != closeItem.GetComponent<Image>())
            {
                closeItem.GetComponent<Image>().DOFade(0, 0.35f);
            }
        }

        if (closeItems != null)
        {
            foreach (var item in closeItems)
            {
                item.gameObject.SetActive(false);
                if (isFade && null != item.GetComponent<Image>())
                {
                    item.GetComponent<Image>().DOFade(0, 0).OnComplete(() => {
                        item.GetComponent<Image>().DOFade(0, 0.35f);
                    } );
                }
            }
        }
    }
}
