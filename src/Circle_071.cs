/*
 * Lets a UI circle be dragged under the pointer and dropped into one of several slot transforms,
 * swapping places with any circle already in that slot. While dragging, the pointer's screen
 * position is mapped into the current parent's local space. On release, the first slot within
 * reach becomes the new parent and the pieces tween to their slot centres. After that settle
 * tween, the stage is won once every circle sits on its matching slot by index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Escape.Core;

public class Circle_071 : MonoBehaviour, 
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private RectTransform[] parents;

    [SerializeField] private RectTransform[] circles;

    public RectTransform rectTransform;

    [SerializeField] private Canvas canvas;

    private int myCount = 0;

    RectTransform parentRectTransform;
    // ëŒ€ì‘í•´ì•¼í•  rect

    void Start()
    {
        // Replaces the serialized canvas with the one on the object named GameController. DragMove
        // uses that canvas's worldCamera for its screen-to-local conversion.
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Read again on every drag, because an earlier drop may have moved this circle under a
        // different slot.
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
        // ë“œë˜ê·¸ ì‹œì 
        SoundHelper.PlaySound("item_click_down");
        // Making it the last sibling draws the dragged circle above the other children of the same
        // parent.
        rectTransform.SetAsLastSibling();
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        // ë“œë˜ê·¸ ì¤‘
        var mousePosition = (Vector3)eventData.position;
        DragMove(mousePosition);
    }

    Sequence addSeq;
    Sequence removeSeq;
    
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        // ë“œë˜ê·¸ ì¢…ë£Œì‹œì 
        foreach (var parent in parents)
        {
            // A slot qualifies only if it is closer than 1.5 world units and is not the circle's
            // current parent. Only the first qualifying slot in array order is used.
            if (Vector3.Distance(parent.transform.position,transform.position) < 1.5f && parent != transform.parent)
            {
                if (parent.childCount > 0)
                {
                    Transform target = parent.GetChild(0);
                    
                    // The occupant must move first, to this circle's old parent. After the next
                    // line runs, transform.parent would already point at the new slot.
                    target.SetParent(transform.parent);
                    transform.SetParent(parent);
                    
                    transform.DOLocalMove(Vector3.zero, 0.2f);
                    target.DOLocalMove(Vector3.zero, 0.2f);
                    break;
                }

                transform.SetParent(parent);
                transform.DOLocalMove(Vector3.zero, 0.2f);
                break;
            }
        }

        // This tween also runs when no slot qualified, so a drop that misses every slot snaps the
        // circle back to the centre of its old parent.
        transform.DOLocalMove(Vector3.zero, 0.2f).OnComplete(() =>
        {
            for (var i = 0; i < parents.Length; i++)
            {
                // Circle i must lie within 0.2 world units of slot i, so circles needs at least as
                // many entries as parents.
                if (Vector3.Distance(circles[i].transform.position,parents[i].transform.position) >= 0.2f)
                {
                    return;
                }
            }
            
            StageBase.Instance.Win();
        });
    }

    public void DragMove(Vector3 screenPosition)
    {
        // If the point cannot be mapped into the parent rectangle, the circle stays where it was
        // for this frame.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out var result))
            rectTransform.anchoredPosition = result;
    }
}
