/*
 * Lets a UI book be dragged by the pointer. On release it asks the shared ChangeBookParent to swap
 * it into the slot under it, and if no slot matches it snaps back to where the drag began. Start
 * must run before any drag, because it caches the canvas and the home local position that the
 * parent's tween reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChangeBook : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int id;
    public RectTransform rectTransform;
    public Vector3 oldLocalPos;
    [SerializeField] private ChangeBookParent boxParent;
    private Vector3 oldPosition;
    private Canvas canvas;
    private RectTransform parentRectTransform;

    private void Start()
    {
        // The canvas comes from the object named "GameController". Its worldCamera is used in
        // DragMove to convert screen points.
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
        oldLocalPos = rectTransform.localPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SoundHelper.PlaySound("item_click_down");
        oldPosition = rectTransform.position;
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
        // Raising the sorting order to 2 draws the dragged book above its neighbours.
        // ChangeBookParent lowers it back to 1 after a swap.
        transform.GetComponent<Canvas>().sortingOrder = 2;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 touchPos = eventData.position;
        DragMove(touchPos);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SoundHelper.PlaySound("item_click_up");
        var pos = rectTransform.position;
        // GetBookPosition both tests for a slot and performs the swap, so only the false case
        // needs handling here.
        if (!boxParent.GetBookPosition(pos, id))
        {
            rectTransform.position = oldPosition;
        }
    }

    public void DragMove(Vector3 screenPosition)
    {
        Vector2 pos;
        // The pointer is converted into the parent's local space, so the book follows the finger.
        // If the conversion fails, the book stays where it was for that frame.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out pos))
        {
            rectTransform.localPosition = pos;
        }
    }
}
