/*
 * Runs a digit door puzzle in which each item shows a digit from 0 to 9 that advances by one per
 * click. After every click, all items are checked against a fixed answer for their position. When
 * all match, input is locked and the digits fade out together. After a short pause the stage is
 * won and the items are hidden.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;

public class ChangeShowValueOnDoor : MonoBehaviour
{
    [SerializeField] private ChangeShowValueOnDoorItem[] valueOnDoorItems;
    [SerializeField] private Door door;
    [SerializeField] private CanvasGroup selfCanvasGroup;

    private bool isWin;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        for (int i = 0; i < valueOnDoorItems.Length; i++)
        {
            // Each item gets its array position as its ID, so CheckAnswer's cases follow array
            // order.
            valueOnDoorItems[i].InitItem(i, OnItemBtnClick);
            valueOnDoorItems[i].ChangeAnswer(0);
        }
    }

    private void OnItemBtnClick(int itemID)
    {
        if (isWin)
        {
            return;
        }
        SoundHelper.PlaySound("item_click_hard");
        var nextAnswer = valueOnDoorItems[itemID].AnswerID + 1;
        // Wraps past 9, so clicking an item showing 9 sets it back to 0.
        nextAnswer = nextAnswer >= 10 ? 0 : nextAnswer;
        valueOnDoorItems[itemID].ChangeAnswer(nextAnswer);

        for (int i = 0; i < valueOnDoorItems.Length; i++)
        {
            // An ID with no case, such as a seventh item, makes CheckAnswer return false, so the
            // loop stops before the win.
            if (!CheckAnswer(valueOnDoorItems[i].ItemID, valueOnDoorItems[i].AnswerID))
            {
                return;
            }
        }

        isWin = true;
        OnWinner();
    }

    /// <summary>
    /// 验证答案
    /// </summary>
    private bool CheckAnswer(int itemID, int answerID)
    {
        switch (itemID)
        {
            case 0:
                return answerID == 1;
            case 1:
                return answerID == 2;
            case 2:
                return answerID == 1;
            case 3:
                return answerID == 1;
            case 4:
                return answerID == 6;
            case 5:
                return answerID == 3;
            default:
                return false;
        }
    }

    /// <summary>
    /// 胜利
    /// </summary>
    private void OnWinner()
    {
        SoundHelper.PlaySound("small_game_success");
        var seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.AppendInterval(0.01f);
        foreach (var valueOnDoorItem in valueOnDoorItems)
        {
            // Join attaches each fade to the last appended interval, so all fades start together
            // after the first 0.1 second pause.
            seq.Join(valueOnDoorItem.HideTextAnim());
        }

        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            StageBase.Instance.Win();

            foreach (var valueOnDoorItem in valueOnDoorItems)
            {
                valueOnDoorItem.gameObject.SetActive(false);
            }
        });
    }
}
