/*
 * Toggles a fan on each button click. The blade spins in a looping sequence that is built on the
 * first switch-on and afterwards only paused or resumed. Two further images rotate slowly
 * together, but only while the fan is on and the action has revealed the item. Both flags feed
 * PlayRotateAnim, which both the action and every click call.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_Fan : ElementAction
{

    [SerializeField] GameObject showItem;
    [SerializeField] Button myButton;
    [SerializeField] Image rotate_1;
    [SerializeField] Image rotate_2;
    [SerializeField] Image fanBlade;

    bool itemShow;
    bool isRotate;

    Sequence seq;
    Sequence rotateSeq;

    public override void PlayElementAction()
    {
        itemShow = true;
        showItem.SetActive(true);
        PlayRotateAnim();
    }

    private void Awake()
    {
        myButton.onClick.AddListener(OnMyButtonClick);
    }

    void OnDestroy()
    {
        myButton.onClick.RemoveAllListeners();
    }

    void OnMyButtonClick()
    {
        isRotate = !isRotate;
        // The first switch-on builds the sequence; DOTween plays new sequences by default, so no
        // Play call is needed here.
        if (isRotate && null == seq)
        {
            seq = DOTween.Sequence();
            // Two linear 0.5 s half-turns give one full turn per second, looped forever by
            // SetLoops(-1).
            seq.Append(fanBlade.transform.DORotate(new Vector3(0f, 0f, 180f), 0.5f).SetEase(Ease.Linear));
            seq.Append(fanBlade.transform.DORotate(new Vector3(0f, 0f, 360f), 0.5f).SetEase(Ease.Linear));
            seq.SetLoops(-1);
        }
        else if (isRotate)
        {
            seq?.Play();
        }
        else
        {
            seq?.Pause();
        }
        PlayRotateAnim();
    }

    void PlayRotateAnim()
    {
        // Runs only when both flags are set. If either flag is false the sequence is paused, and
        // ?. skips a sequence that was never built.
        if (isRotate && itemShow && null == rotateSeq)
        {
            rotateSeq = DOTween.Sequence();
            // Join starts each rotate_2 step together with the rotate_1 step before it, so both
            // images turn in step and a full turn takes 14 s.
            rotateSeq.Append(rotate_1.transform.DORotate(new Vector3(0f, 0f, -180f), 7f).SetEase(Ease.Linear));
            rotateSeq.Join(rotate_2.transform.DORotate(new Vector3(0f, 0f, -180f), 7f).SetEase(Ease.Linear));
            rotateSeq.Append(rotate_1.transform.DORotate(new Vector3(0f, 0f, -360f), 7f).SetEase(Ease.Linear));
            rotateSeq.Join(rotate_2.transform.DORotate(new Vector3(0f, 0f, -360f), 7f).SetEase(Ease.Linear));
            rotateSeq.SetLoops(-1);
        }
        else if (isRotate && itemShow)
        {
            rotateSeq?.Play();
        }
        else
        {
            rotateSeq?.Pause();
        }
    }
}
