/*
 * A draggable clock hand. During a drag it points the hand at the pointer. When the drag ends it
 * asks the clock to check both hands.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ClockHand : MonoBehaviour,  IDragHandler, IEndDragHandler
{
    public RectTransform rectTransform;
    [SerializeField] private Clock_026 clock;
    [SerializeField] private Canvas canvas;
    [SerializeField] private int myId;
    private RectTransform parentRectTransform;

    private void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        // Overrides the serialized canvas with the one on the object named "GameController". Its
        // camera is used to map screen points.
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 screenPoint = eventData.position;
        DragMove(screenPoint);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        clock.CheckSuccess();
    }

    public void DragMove(Vector3 screenPosition)
    {
        Vector2 local = new Vector2();
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, new Vector2(screenPosition.x, screenPosition.y), canvas.worldCamera, out local))
        {
            Debug.Log(local);
            // Vector2.Angle measures from straight up and is unsigned (0–180). Negating it when
            // the pointer is on the right gives clockwise turns a negative z. Example: a pointer
            // straight right at (1,0) gives 90, which becomes -90.
            float dir = Vector2.Angle(new Vector2(0f, 1f), local);
            if(local.x > 0)
            {
                dir = -dir;
            }
            rectTransform.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, dir));
        }
    }

    public bool RotateCorrect()
    {
        // Unity reports euler z in the range 0–360, so the -90 set while dragging reads back as
        // 270.
        float angle = transform.localRotation.eulerAngles.z;
        if(angle < 0)
        {
            angle = 360 + angle;
        }
        // myId is the target angle in degrees. Example: myId 270 accepts angles strictly between
        // 260 and 280.
        if (Mathf.Abs(angle - myId) < 10)
        {
            
            return true;
        }
        return false;
    }
}
