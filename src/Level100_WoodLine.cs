/*
 * A wood piece that moves through four slots on each click and asks the mini game to check all
 * pieces.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Level100_WoodLine : MonoBehaviour, IPointerClickHandler
{
    [SerializeField, Range(0, 3)] private int answer = 0;
    [SerializeField] private MiniGame100_2 mini = null;
    [SerializeField] private RectTransform rect = null;
    private int index;          // 当前的位置

    // 点击切换位置
    public void OnPointerClick(PointerEventData eventData)
    {
        // The index wraps from 3 back to 0 and is updated before the check, so the mini game sees
        // the new slot.
        index = (index + 1) % 4;
        mini.CheckAnswer();
        DoMove();
    }

    // 检查是否答案
    public bool CheckAnswer()
    {
        return index == answer;
    }

    // 移动
    private void DoMove()
    {
        _sequence = ResetSequence(_sequence);
        // Slots are 110 apart starting at -165: indexes 0, 1, 2 and 3 give x values of -165, -55,
        // 55 and 165.
        _sequence.Append(rect.DOLocalMoveX(-165 + index * 110, 0.3f));
    }

    // 动画
    private Sequence _sequence;
    Sequence ResetSequence(Sequence sequence)
    {
        if (null != sequence)
        {
            sequence.Kill(false);
        }
        sequence = DG.Tweening.DOTween.Sequence();
        return sequence;
    }
}
