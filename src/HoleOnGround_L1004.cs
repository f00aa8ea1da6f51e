/*
 * Handles the ladder in the hole. Init restores the found state, and the trigger's callback sets
 * isGetLadder, which GameView needs for the basement, then animates the ladder in.
 */
using Escape.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HoleOnGround_L1004 : MonoBehaviour
{
    [SerializeField] private FluorescenceTrigger trigger;
    [SerializeField] private Image ladderUpSide;
    [SerializeField] private Element woodBoard;
    [SerializeField] private RectTransform woodBoardRect;
    public bool isGetLadder;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        if (isGetLadder)
        {
            trigger.gameObject.SetActive(false);
            ladderUpSide.gameObject.SetActive(true);
            // This reaches the same end state as OnTrigger, without animation.
            woodBoardRect.DOAnchorPosY(19.0f, 0);
            woodBoard.dragMaxPosition = 195f;
        }

        trigger.callBack = OnTrigger;
    }

    private void OnTrigger()
    {
        isGetLadder = true;
        woodBoard.dragMaxPosition = 195f;
        ladderUpSide.gameObject.SetActive(true);
        ladderUpSide.DOFade(0, 0);
        Sequence tweener = DOTween.Sequence();
        // The board slides to y 19 only when it is above 83. At y 120 it slides for 0.45s and then
        // the ladder fades in; at y 50 the ladder fades in at once.
        if (woodBoardRect.anchoredPosition.y > 83)
        {
            tweener.Append(woodBoardRect.DOAnchorPosY(19.0f, 0.45f).SetEase(Ease.OutSine));
        }

        tweener.Append(ladderUpSide.DOFade(1, 0.8f));
    }
}
