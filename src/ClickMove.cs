/*
 * Toggles a UI element between its starting anchored position and a target position on each click.
 * It plays a sound chosen by the move type, then tweens there with DOTween over delay seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickMove : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] public Vector3 targetPos;
    [SerializeField] float delay;
    public ClickMoveSoundType moveSoundType;

    Vector3 oriPos;
    RectTransform rect;
    bool moveToTarget;
    Sequence _sequence;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        // The start position is read once here, so every return trip goes back to where the
        // element began, not where it was last left.
        oriPos = rect.anchoredPosition;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Each click flips the direction, so a click during a tween turns the element back toward
        // the other end.
        moveToTarget = !moveToTarget;
        DoMove();
    }

    void DoMove()
    {
        switch (moveSoundType)
        {
            case ClickMoveSoundType.Cloth:
               SoundHelper.PlaySound("item_cloth_move");
                break;
            case ClickMoveSoundType.Rock:
                SoundHelper.PlaySound("item_rock_move");
                break;
            case ClickMoveSoundType.Wood:
                SoundHelper.PlaySound("item_wood_move");
                break;
            case ClickMoveSoundType.OpenThings:
                SoundHelper.PlaySound("item_open");
                break;
            // Any other sound type plays nothing, but the element still moves.
            default:
                break;
        }
        if (moveToTarget)
        {
            _sequence = ResetSequence(_sequence);
            _sequence.Append(rect.DOAnchorPos(targetPos, delay));
        }
        else
        {
            _sequence = ResetSequence(_sequence);
            _sequence.Append(rect.DOAnchorPos(oriPos, delay));
        }
    }

    Sequence ResetSequence(Sequence sequence)
    {
        // Killing the running sequence first stops the old tween, so two tweens never drive the
        // same position at once.
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }
}
