/*
 * Lets a puzzle piece be turned by dragging around its parent's centre, then snaps it to the
 * nearest multiple of 360/maxId and asks the parent to check all pieces. The drag keeps the offset
 * between touch and rotation taken at drag start, so the piece does not jump to the finger.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 每块拼图块（子项）（Image组件，需设置为Simple类型）
/// 作用：拖拽旋转
/// </summary>
public class JigsawRotate_074 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform rectTransform; //旋转本体
    [SerializeField] JigsawRotateParent_074 parent;
    [SerializeField] Canvas canvas;

    [SerializeField] int myId;
    [SerializeField] int maxId;

    RectTransform parentRectTransform;

    float rotate;

    float startAngle;
    float handAngle;

    void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        // Replaces any inspector value with the Canvas on the object named GameController; its
        // worldCamera is used for every screen-to-local conversion.
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        parentRectTransform = this.rectTransform.parent.GetComponent<RectTransform>();
        // Clicks on pixels with alpha below 0.5 miss the piece, so only its visible shape starts a
        // drag.
        rectTransform.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.5f;
        // Size of one snap step; maxId 4 gives 90 degrees.
        rotate = 360f / maxId;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        var touchPosition = (Vector3)eventData.position;
        startAngle = transform.localRotation.eulerAngles.z;
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, touchPosition, canvas.worldCamera, out localPos);
        // Angle of the touch from the parent's up axis, made negative on the right side so it
        // grows counterclockwise like the z rotation.
        handAngle = Vector2.Angle(new Vector2(0, 1), localPos);
        if (localPos.x > 0)
        {
            handAngle = -handAngle;
        }
        // Stored as rotation minus touch angle; DragMove adds the current touch angle back, so at
        // drag start the result equals the piece's own rotation.
        startAngle -= handAngle;
    }

    public void OnDrag(PointerEventData eventData)
    {
        var touchPosition = (Vector3)eventData.position;
        DragMove(touchPosition);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        // i runs to maxId inclusive so angles near 360 snap to 360 instead of matching no step.
        // Example with a 90-degree step: z 100 is 10 from 90, which is under 45, so the piece
        // snaps to 90.
        for (int i = 0; i < maxId + 1; i++)
        {
            if (Mathf.Abs(rotate * i - transform.rotation.eulerAngles.z) < rotate / 2)
            {
                transform.DORotate(new Vector3(0, 0, rotate * i), .15f).OnComplete(() =>
                {
                    parent.CheckSuccess();
                });
            }
        }
    }

    public void DragMove(Vector3 screenPosition)
    {
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out localPos))
        {
            var angle = Vector2.Angle(new Vector2(0, 1), localPos);
            if (localPos.x > 0)
            {
                angle = -angle;
            }
            angle += startAngle;
            this.rectTransform.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }
    }

    public bool RotateCorrect()
    {
        var nowRotate = transform.localRotation.eulerAngles.z;
        var targetRotate = myId * rotate;
        // Euler z is reported from 0 to 360, so a piece with id 0 lying just below 360 is measured
        // against 360; z 355 is then 5 off and passes the 10-degree tolerance.
        if (0 == myId && nowRotate > 350 && nowRotate < 360)
        {
            targetRotate = 360;
        }
        if (Mathf.Abs(nowRotate - targetRotate) < 10)
        {
            return true;
        }
        return false;

    }
}
