/*
 * Hides the text instantly at start; when the fluorescence trigger fires, the text fades in over
 * 0.75 s with a sine ease-in.
 */
using DG.Tweening;
using Escape;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGmae1003_PhotoShow : MonoBehaviour
{
    [SerializeField]
    FluorescenceTrigger trigger;

    [SerializeField]
    Text showNumText;

    void Start()
    {
        showNumText.DOFade(0f,0f);
        trigger.callBack = OnTrigger;
    }

    void OnTrigger()
    {
        showNumText.DOFade(1, 0.75f).SetEase(Ease.InSine);
    }
}
