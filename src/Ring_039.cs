/*
 * Animates one puzzle ring: Init shows it and attaches its click handler, and RingMove leans its
 * image toward the target. A tap reports to the parent; the target fades out, and a tap on any
 * other ring restarts the round.
 */
using System.Linq;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class Ring_039 : MonoBehaviour
{
    [SerializeField] private RectTransform myRectTransform;
    [SerializeField] private Image ring;
    [SerializeField] private Button myButton;
    [SerializeField] private RingParent_039 ringParent;
    private bool isClick;
    private Sequence sequence;

    public void Init()
    {
        // A fade still running from a correct tap is stopped, or it would hide the ring again.
        sequence?.Kill();
        ring.gameObject.SetActive(true);
        ring.rectTransform.DOAnchorPos(Vector2.zero, 0.2f);
        ring.DOFade(1, 0.2f);
        myButton.onClick.AddListener(OnMyButtonClick);
    }

    public void Dispose()
    {
        myButton.onClick.RemoveAllListeners();
    }

    public void SetIsClick(bool click)
    {
        isClick = click;
    }

    public void RingMove(Vector3 targetPos)
    {
        // For the target ring the difference is zero and normalizes to zero, so it stays centered;
        // a target 100 units to the right gives (30, 0).
        Vector3 localPos = targetPos - myRectTransform.localPosition;
        Vector3 vec = localPos.normalized * 30;
        ring.transform.DOLocalMove(vec, 0.4f);
    }

    void OnMyButtonClick()
    {
        if (isClick)
        {
            isClick = false;
            // The parent removes this ring from its list, so it is not re-initialised and the fade
            // below is not cut short.
            ringParent.NextRing(true);
            sequence = DOTween.Sequence();
            sequence.Append(ring.rectTransform.DOShakePosition(1,10));
            sequence.Join(ring.DOFade(0,1));
            sequence.OnComplete(delegate { ring.gameObject.SetActive(false); });
        }
        else
        {
            ringParent.Init();
        }
    }
}
