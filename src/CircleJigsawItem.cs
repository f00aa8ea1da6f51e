/*
 * Lets a piece be dragged into place first and then rotated about its parent's origin. While
 * isMove is false (set through SetMoveState), drags are ignored and Update holds the piece at its
 * starting offset from endRect. A drag released within 100 units of endRect snaps there and
 * switches to rotation. Rotation drags snap to 10° steps on release and then ask the CircleJigsaw
 * to check for a solve.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CircleJigsawItem : MonoBehaviour, IBeginDragHandler,IDragHandler, IEndDragHandler
{
    public RectTransform rectTransform;
    [SerializeField]
    private RectTransform endRect;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private CircleJigsaw circleJigsaw;
    private RectTransform parentRectTransform;

    private Vector3 myPosition;
    private Vector3 shiftingPos;

    private float startAngle;
    private float handAngle;

    [SerializeField]
    bool isMove;
    [SerializeField]
    private bool isRotate;

    private void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        // Replaces any serialized canvas with the one on the object named GameController; its
        // camera maps pointer positions into the parent.
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
        myPosition = rectTransform.localPosition;
        shiftingPos = myPosition - endRect.localPosition;
        // Pointer events only hit pixels whose alpha is at least 0.5.
        rectTransform.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.5f;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isMove)
        {
            return;
        }

        Vector3 screenPosition = eventData.position;
        startAngle = transform.localRotation.eulerAngles.z;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out Vector2 handPosition);
        // Vector2.Angle is unsigned (0 to 180); negating it for pointers right of centre makes
        // angles grow anticlockwise, as z rotation does.
        handAngle = Vector2.Angle(new Vector2(0, 1), handPosition);
        if (handPosition.x > 0)
        {
            handAngle = -handAngle;
        }
        // Stores the rotation minus the grab angle so DragRotate keeps the same offset: a piece at
        // 30° grabbed at 90° gives -60, and moving the pointer to 120° turns the piece to 60°.
        startAngle -= handAngle;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isMove)
        {
            return;
        }

        Vector3 screenPosition = eventData.position;

        if (isRotate)
        {
            DragRotate(screenPosition);
        }
        else
        {
            DragMove(screenPosition);
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (!isMove)
        {
            return;
        }

        if (isRotate)
        {
            // The cast happens before the integer division, so the angle is truncated down to a
            // multiple of 10: 47.8° becomes 40°.
            int checkAngle = (int)rectTransform.rotation.eulerAngles.z / 10;
            rectTransform.transform.DORotate(new Vector3(0f, 0f, checkAngle * 10), 0.2f).OnComplete(() =>
            {
                circleJigsaw.CheckSuccess();
            });
        }
        else
        {
            if (Vector3.Distance(rectTransform.localPosition, endRect.localPosition) < 100)
            {
                rectTransform.localPosition = endRect.localPosition;
                isRotate = true;
            }
            else
            {
                rectTransform.localPosition = myPosition;
            }   
        }
    }

    private void DragRotate(Vector3 screenPosition)
    {
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out Vector2 handPosition))
        {
            float angle = Vector2.Angle(new Vector2(0, 1), handPosition);
            if (handPosition.x > 0)
            {
                angle = -angle;
            }
            angle += startAngle;
            rectTransform.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        }
    }

    private void DragMove(Vector3 screenPosition)
    {
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out Vector2 handPosition))
        {
            rectTransform.anchoredPosition = handPosition;
        }
    }

    public void SetMoveState(bool state)
    {
        isMove = state;
    }

    private void Update()
    {
        // Once rotating, the piece is pinned to endRect every frame, so rotation drags only turn
        // it.
        if (isRotate)
        {
            rectTransform.localPosition = endRect.localPosition;
        }
        else if(!isRotate && !isMove)
        {
            rectTransform.localPosition = endRect.localPosition + shiftingPos;
        }
    }
}
