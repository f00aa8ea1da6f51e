/*
 * Runs the curtain puzzle. Init lays out the scene from isCurtainHide, and OnTrigger, set as the
 * trigger's callBack, plays the reveal. GameView needs isCurtainHide to be true before it lets the
 * player into the basement.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CurtainSwitch_L1004 : MonoBehaviour
{
    [SerializeField] private FluorescenceTrigger trigger;
    [SerializeField] private Image holeLight;
    [SerializeField] private Image greenLight;
    [SerializeField] private CanvasGroup curtainShow;
    [SerializeField] private CanvasGroup curtainHide;
    public bool isCurtainHide;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        //Init trigger
        trigger.gameObject.SetActive(isCurtainHide);
        trigger.callBack = OnTrigger;

        //Init Green
        if (isCurtainHide)
        {
            greenLight.DOFade(1, 0);
        }

        //Init holeLight
        holeLight.gameObject.SetActive(isCurtainHide);

        //Init curtainHide
        curtainHide.gameObject.SetActive(isCurtainHide);

        //Init curtainshow
        curtainShow.gameObject.SetActive(!isCurtainHide);
    }

    private void OnTrigger()
    {
        isCurtainHide = true;
        Sequence tweener = DOTween.Sequence();
        curtainHide.DOFade(0, 0);
        curtainHide.gameObject.SetActive(true);
        holeLight.DOFade(0, 0);
        holeLight.gameObject.SetActive(true);
        // The green light fades in over 0.45s. Starting at 0.45s, the hidden-curtain layer and the
        // hole light fade in over 1s while the shown curtain fades out over 0.8s.
        tweener.Append(greenLight.DOFade(1, 0.45f));
        tweener.Append(curtainHide.DOFade(1, 1).SetEase(Ease.OutSine));
        tweener.Join(holeLight.DOFade(1, 1).SetEase(Ease.OutSine));
        // OnComplete is set on the whole sequence, so the shown curtain is deactivated at 1.45s,
        // after the longer joins finish.
        tweener.Join(curtainShow.DOFade(0, 0.8f).SetEase(Ease.InSine)).OnComplete(() => { curtainShow.gameObject.SetActive(false); });
    }
}
