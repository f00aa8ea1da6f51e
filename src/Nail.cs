/*
 * A pin is dragged along one axis between a start marker and an end marker. Releasing it nearer
 * the end slides it to the end, enables moving on every linked CircleJigsawItem and locks the pin.
 * Releasing it nearer the start leaves it where it is.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Nail : MonoBehaviour, IDragHandler, IEndDragHandler {
    public RectTransform rectTransform;

    [SerializeField]
    private NailMoveType type;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private CircleJigsawItem[] circleJigsawItems;
    [SerializeField]
    protected RectTransform startRectTransform;
    [SerializeField]
    protected RectTransform endRectTransform;

    private RectTransform parentRectTransform;
    protected bool isMove;

    private void Awake() {
        Init();
        isMove = true;
    }
    public virtual void Init() {
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();

    }

    public void OnDrag(PointerEventData eventData) {
        if (!isMove) {
            return;
        }
        DragMove(eventData.position);
    }

    public virtual void OnEndDrag(PointerEventData eventData) {
        if (!isMove) {
            return;
        }

        if (CheckMoveSuccess()) {
            rectTransform.DOAnchorPos(endRectTransform.anchoredPosition, 0.3f);
            foreach (var item in circleJigsawItems) {
                item.SetMoveState(true);
            }
            // Clearing isMove stops later drags from moving the pin or triggering this again.
            isMove = false;
        }
    }

    public void DragMove(Vector3 screenPosition) {
        // The pointer is mapped into the parent's space, and only its x or only its y component is
        // used, depending on type.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out Vector2 handPosition)) {
            if (type == NailMoveType.Horizontal) {
                if (CheckMove(NailMoveType.Horizontal, handPosition)) {
                    rectTransform.anchoredPosition = new Vector2(handPosition.x, rectTransform.anchoredPosition.y);
                }

            } else {
                if (CheckMove(NailMoveType.Vertical, handPosition)) {
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, handPosition.y);
                }
            }
        }
    }

    /// <summary>
    /// True only when the pointer lies strictly between the two markers on that axis, in either
    /// direction. With start x 0 and end x 200, x 150 passes but 250 fails, and the pin stays at
    /// its last accepted position.
    /// </summary>
    protected bool CheckMove(NailMoveType moveType, Vector2 movePos) {
        if (moveType == NailMoveType.Horizontal) {
            return (movePos.x > startRectTransform.anchoredPosition.x && movePos.x < endRectTransform.anchoredPosition.x) || (movePos.x < startRectTransform.anchoredPosition.x && movePos.x > endRectTransform.anchoredPosition.x);
        } else {
            return (movePos.y > startRectTransform.anchoredPosition.y && movePos.y < endRectTransform.anchoredPosition.y) || (movePos.y < startRectTransform.anchoredPosition.y && movePos.y > endRectTransform.anchoredPosition.y);

        }
    }

    /// <summary>
    /// True once the pin is past the midpoint: with start 0 and end 200, a pin at 120 is 120 from
    /// the start and 80 from the end.
    /// </summary>
    protected bool CheckMoveSuccess() {

        return Vector3.Distance(startRectTransform.anchoredPosition, rectTransform.anchoredPosition) > Vector3.Distance(endRectTransform.anchoredPosition, rectTransform.anchoredPosition);
    }

}
