/*
 * Runs the electric box. Init shows either the cover or the resistance wire, depending on
 * isGetResistanceWire. A button click slides the cover away, and the trigger's callback reveals
 * the wire and sets the flag that GameView reads to turn on the basement switch.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ElectricBox_L1004 : MonoBehaviour
{
    [SerializeField] private FluorescenceTrigger trigger;
    [SerializeField] private Image electricBoxCover;
    [SerializeField] private Image resistanceWire;
    [SerializeField] private Button electricBoxCoverBtn;
    public bool isGetResistanceWire;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        electricBoxCover.gameObject.SetActive(!isGetResistanceWire);
        resistanceWire.gameObject.SetActive(isGetResistanceWire);
        trigger.callBack = OnTrigger;
        electricBoxCoverBtn.onClick.AddListener(OnElectricBoxCoverClick);
    }

    private void OnTrigger()
    {
        isGetResistanceWire = true;
        resistanceWire.gameObject.SetActive(true);
        // The wire starts invisible and 20 units below its resting spot: a resting y of 100 starts
        // at 80, then rises back over 0.65s while fading in over 0.45s.
        resistanceWire.DOFade(0, 0);
        RectTransform rect = resistanceWire.GetComponent<RectTransform>();
        Vector2 startPos = rect.anchoredPosition;
        rect.DOAnchorPosY(startPos.y - 20, 0);
        Sequence tween = DOTween.Sequence();
        tween.Append(rect.DOAnchorPos(startPos, 0.65f).SetEase(Ease.OutSine));
        tween.Join(resistanceWire.DOFade(1, 0.45f)).SetEase(Ease.OutSine);
    }

    private void OnElectricBoxCoverClick()
    {
        Sequence coverTweener = DOTween.Sequence();
        RectTransform electricBoxCoverRect = this.electricBoxCover.GetComponent<RectTransform>();
        // The target is read at click time, so a click during the slide aims 202 below wherever
        // the cover is then; the cover is deactivated when the sequence completes.
        coverTweener.Append(electricBoxCoverRect.DOAnchorPosY(electricBoxCoverRect.anchoredPosition.y - 202, 0.65f).SetEase(Ease.OutSine));
        coverTweener.Join(electricBoxCover.DOFade(1, 0.65f).SetEase(Ease.OutSine)).OnComplete(() => {electricBoxCoverRect.gameObject.SetActive(false); });
    }

    private void OnDestroy()
    {
        electricBoxCoverBtn.onClick.RemoveAllListeners();
    }
}
