/*
 * Moves a UI item with the pointer while it is dragged. Init stores the screen centre, and OnDrag
 * subtracts it from the mouse position before placing the item, so positions are measured from the
 * centre of the screen. A positive radius limits each move to that distance from the item's
 * current spot. Otherwise, an assigned area is checked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InteractiveElement : MonoBehaviour, IDragHandler
{
    [SerializeField]
    private RectTransform dragItem;
    [SerializeField]
    private RectTransform area;

    protected Vector3 posDeviation;
    protected float radius;

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        // Integer division gives the centre. On a 1920 by 1080 screen, a pointer at (1000, 600)
        // becomes (40, 60).
        this.posDeviation = new Vector3(Screen.width / 2, Screen.height / 2);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 vector = Input.mousePosition - posDeviation;
        if (this.radius > 0)
        {
            vector = GetPos_Radius(vector);
        }
        else if (this.area != null)
        {
            vector = GetPos_Area(vector);
        }
        dragItem.anchoredPosition = vector;
    }

    private Vector3 GetPos_Radius(Vector3 inputPos)
    {
        // A pointer farther than radius gives the point at radius from the item toward it; OnDrag
        // assigns the result.
        if (Vector3.Distance(inputPos, dragItem.anchoredPosition) > this.radius)
        {
            Vector3 pos = UnityUtil.V2ToV3(dragItem.anchoredPosition);
            inputPos = (inputPos - pos).normalized * this.radius + pos;
        }
        return inputPos;
    }

    private Vector3 GetPos_Area(Vector3 inputPos)
    {
        Vector2 areaSize = area.sizeDelta, areaAnchoredPos = area.anchoredPosition;
        // When the pointer is inside the area's rectangle, which is centred on the area's anchored
        // position, its position is used as is.
        if (inputPos.x >= areaAnchoredPos.x - areaSize.x / 2 && inputPos.x <= areaAnchoredPos.x + areaSize.x / 2
            && inputPos.y >= areaAnchoredPos.y - areaSize.y / 2 && inputPos.y <= areaAnchoredPos.y + areaSize.y / 2)
        {
            return inputPos;
        }
        Vector3 pos = UnityUtil.V2ToV3(dragItem.anchoredPosition);
        inputPos = (inputPos - pos).normalized * this.radius + pos;
        return inputPos;
    }
}
