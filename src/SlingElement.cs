/*
 * Presses a UI element down 50 units while it is held and springs it back to its starting y on
 * release, each over 0.2 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
[DisallowMultipleComponent]
public class SlingElement : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    private Sequence _sequence;
    private float oriPosY;
    private RectTransform trans;

    private void Awake()
    {
        trans = GetComponent<RectTransform>();
        // Recorded once, so repeated presses always return to the same y instead of drifting.
        oriPosY = trans.anchoredPosition.y;
    }

    private void OnDestroy()
    {
        _sequence?.Kill();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Killing the running tween lets a quick release reverse from wherever the press has
        // reached.
        _sequence = ResetSequence(_sequence);
        _sequence.Append(trans.DOAnchorPosY(oriPosY - 50, 0.2f));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _sequence = ResetSequence(_sequence);
        _sequence.Append(trans.DOAnchorPosY(oriPosY, 0.2f));
    }

    Sequence ResetSequence(Sequence sequence)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }
}
