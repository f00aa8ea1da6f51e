/*
 * Toggles a switch between on and off visuals and tweens the chain's anchored y between 50 (off)
 * and 356 (on) over one second.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame107_WallHole : MonoBehaviour
{
    [SerializeField]
    private Button switchBtn;
    [SerializeField]
    private GameObject switchOn;
    [SerializeField]
    private GameObject switchOff;
    [SerializeField]
    private RectTransform ironChainRect;

    private int ironPosY_switchOff = 50;
    private int ironPosY_switchOn = 356;

    private bool switchState;

    private Sequence animSeq;

    private void Awake()
    {
        // switchState starts false, so the off visual shows and the chain snaps to the off height
        // through a zero-duration tween.
        switchOn.SetActive(switchState);
        switchOff.SetActive(!switchState);
        ironChainRect.DOAnchorPosY(ironPosY_switchOff, 0f);
        switchBtn.onClick.AddListener(OnSwitchClick);
    }

    private void OnDestroy()
    {
        switchBtn.onClick.RemoveAllListeners();
    }

    private void OnSwitchClick()
    {
        switchState = !switchState;
        switchOn.SetActive(switchState);
        switchOff.SetActive(!switchState);
        int posY = switchState ? ironPosY_switchOn : ironPosY_switchOff;
        // Killing the running sequence lets a fast second toggle reverse the chain from wherever
        // it currently is.
        animSeq?.Kill();
        animSeq = DOTween.Sequence();
        animSeq.Append(ironChainRect.DOAnchorPosY(posY, 1f));
    }
}
