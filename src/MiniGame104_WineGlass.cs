/*
 * Runs the glass in two stages. DoAddBeerAnim fills the beer, notifies the caller, moves the glass
 * to targetMovePos and enables the ice trigger element. The iceTrigger callback then runs
 * DoAddIceAnim, which drops the ice, reveals the lens, fades the ice and enables the lens element.
 * Both stages share animSeq, so starting one kills the other.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Escape.Core;

public class MiniGame104_WineGlass : MonoBehaviour
{
    [SerializeField] private RectTransform targetMovePos;
    [SerializeField] private Image beerImg;
    [SerializeField] private Image Ice;
    [SerializeField] private GameObject lens;
    [SerializeField] private Element lensElement;
    [SerializeField] private Element IceTriggerElement;
    [SerializeField] private FluorescenceTrigger iceTrigger;
    private Sequence animSeq;

    private void Awake()
    {
        // Disabling both elements here enforces the order: ice can be added only after the beer,
        // and the lens taken only after the ice.
        IceTriggerElement.enabled = false;
        lensElement.enabled = false;
        lens.SetActive(false);
        iceTrigger.callBack = DoAddIceAnim;
    }

    public void DoAddBeerAnim(System.Action beerFullAction)
    {
        UnityUtil.SetAlpha(beerImg, 0);
        beerImg.gameObject.SetActive(true);
        animSeq?.Kill();
        animSeq = DOTween.Sequence();
        animSeq.Append(beerImg.DOFade(1, 0.85f));
        animSeq.AppendCallback(()=> 
        {
            // This fires after the 0.85s fill, before the 0.25s pause and the move, so the
            // caller's flow fade overlaps them.
            beerFullAction();
        });
        animSeq.AppendInterval(0.25f);
        animSeq.Append(transform.DOMove(targetMovePos.position, 0.5f).SetEase(Ease.InSine));
        animSeq.OnComplete(()=> 
        {
            IceTriggerElement.enabled = true;
        });
    }

    public void DoAddIceAnim()
    {
        UnityUtil.SetAlpha(Ice, 0);
        Ice.gameObject.SetActive(true);
        var iceTrs = Ice.rectTransform;
        var pos = iceTrs.localPosition;
        // The ice starts 107 above its resting position and falls back to it over 0.65s.
        iceTrs.localPosition = new Vector3(pos.x, pos.y + 107f, 0);
        animSeq?.Kill();
        animSeq = DOTween.Sequence();
        animSeq.Append(Ice.DOFade(1, 0.1f));
        animSeq.Append(iceTrs.DOAnchorPos(pos, 0.65f));
        animSeq.AppendInterval(0.45f);
        animSeq.AppendCallback(()=> 
        {
            lens.gameObject.SetActive(true);
        });
        animSeq.Append(Ice.DOFade(0, 1.5f));
        animSeq.AppendCallback(()=> 
        {
            // The lens becomes usable only after the 1.5s ice fade ends.
            lensElement.enabled = true;
            Ice.gameObject.SetActive(false);
        });
    }
}
