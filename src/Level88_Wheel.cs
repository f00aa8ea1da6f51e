/*
 * A clickable wheel that steps clockwise by rotate degrees per click and wraps after a full turn.
 * It reports its wheelId to the RotateMachine whenever the new index equals answer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Level88_Wheel : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private RectTransform rect;
    [SerializeField] private int index;
    [SerializeField] private int rotate = 60;
    [SerializeField] private int answer;
    [SerializeField] private RotateMachine _rotateMachine;
    [SerializeField] private int wheelId;
    private Sequence _sequence;

    private void Awake()
    {
        // A zero duration snaps the wheel to its starting index at load.
        this.rect.DORotate(new Vector3(0, 0, -rotate * index), 0f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // rotate must be nonzero and divide 360. With rotate 60, maxCount is 6 and index cycles 0,
        // 1, 2, 3, 4, 5, then back to 0.
        var maxCount = 360 / rotate;
        this.index = (this.index + 1) % maxCount;

        this._sequence = this.ResetSequence(this._sequence);
        this._sequence.Append(this.rect.DORotate(new Vector3(0, 0, -rotate * index), 0.3f));

        this.CheckAnswer();
    }

    private void CheckAnswer()
    {
        if(index == answer)
        {
            this._rotateMachine.RepairWheel(this.wheelId);
        }
    }

    private Sequence ResetSequence(Sequence sequence)
    {
        if(sequence != null)
        {
            sequence.Kill();
        }
        sequence = DOTween.Sequence();
        return sequence;
    }
}
