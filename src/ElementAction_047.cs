/*
 * Plays a door-breaking animation. When the action fires, it shows any extra objects and the
 * broken-door image and records where the hammer rests. A single DOTween sequence then swings the
 * hammer twice from that rest point, hides it, and cross-fades the intact door into the broken
 * one. The whole timeline is 0.6 + 0.25 + 0.15 + 0.75 + 0.25 + 0.15 = 2.15 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_047 : ElementAction
{
    [SerializeField]
    private Image hammer;

    [SerializeField]
    private Image door;

    [SerializeField]
    private CanvasGroup brokenDoor;

    [SerializeField]
    private GameObject[] openItems;

    public override void PlayElementAction()
    {
        if (openItems != null)
        {
            foreach (var item in openItems)
            {
                item.gameObject.SetActive(true);
            }
        }

        brokenDoor.gameObject.SetActive(true);

        // This is read before the sequence is built, so each return tween goes back to the same
        // point and the swing offsets are added to it.
        hammerPos = hammer.transform.localPosition;

        PlayHammerAnim();
    }

    private Sequence hammerSeq;
    private Vector3 hammerPos;

    private void PlayHammerAnim()
    {
        hammerSeq = DOTween.Sequence();
        hammerSeq.AppendCallback(() => { hammer.gameObject.SetActive(true); });

        // First, smaller wind-up: an offset of (65, 85) with -100 degrees of rotation. Join runs
        // the rotation alongside the move, so each step lasts the duration of its Append.
        hammerSeq.Append(
            hammer.transform.DOLocalMove(hammerPos + new Vector3(65, 85, 0), 0.6f).SetEase(Ease.OutBack)
            );

        hammerSeq.Join(
            hammer.transform.DOLocalRotate(new Vector3(0, 0, -100), 0.6f).SetEase(Ease.OutBack)
            );

        hammerSeq.Append(
            hammer.transform.DOLocalMove(hammerPos, 0.25f).SetEase(Ease.InOutQuad)
            );

        hammerSeq.Join(
            hammer.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.InOutQuad)
            );

        // A 0.15 s hold between the first tap and the larger second swing.
        hammerSeq.AppendInterval(0.15f);

        hammerSeq.Append(
            hammer.transform.DOLocalMove(hammerPos + new Vector3(225, 230, 0), 0.75f).SetEase(Ease.OutBack)
            );

        hammerSeq.Join(
            hammer.transform.DOLocalRotate(new Vector3(0, 0, -145), 0.75f).SetEase(Ease.OutBack)
            );

        hammerSeq.Append(
            hammer.transform.DOLocalMove(hammerPos, 0.25f).SetEase(Ease.InBack)
            );

        hammerSeq.Join(
            hammer.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.InBack)
            );

        hammerSeq.AppendCallback(() => { hammer.gameObject.SetActive(false); });

        // The two fades run together over 0.15 s while brokenDoor's alpha rises to 1. brokenDoor
        // was already activated, so it shows as soon as its alpha rises.
        hammerSeq.Append(door.DOFade(0, 0.15f));
        hammerSeq.Join(brokenDoor.DOFade(1, 0.15f));

        // Callbacks fire at their place in the sequence, so the door is deactivated only after its
        // fade has finished.
        hammerSeq.AppendCallback(() => { 
            door.gameObject.SetActive(false); 
        });
    }
}
