/*
 * Lets the player spin a clock hand by dragging it and tells its clock when the hand is let go.
 * Each drag maps the pointer into the parent's local space and points the hand at it, and the end
 * of a drag makes the clock check both hands.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClockHand_045 :MonoBehaviour, IDragHandler,IEndDragHandler
{
    [SerializeField] public RectTransform rectTransform;
    [SerializeField] private Clock_045 clock;
    [SerializeField] Canvas canvas;
    [SerializeField] private int myId;
    
    private RectTransform parentRectTransform;

    private void Start()
    {
        Init();
    }
    
    public virtual void Init()
    {
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
      
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 screenPosition = eventData.position;
        DragMove(screenPosition);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        clock.CheckSuccess();
    }

    public void DragMove(Vector3 screenPosition)
    {
        Vector2 localPoint;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform,
            screenPosition, canvas.worldCamera, out localPoint))
        {
            // Vector2.Angle from straight up is unsigned (0 to 180), so a point to the right is
            // negated: local (1, 0) gives 90, then -90, which turns the hand clockwise.
            float angle = Vector2.Angle(new Vector2(0, 1), localPoint);
            
            if (localPoint.x > 0)
            {
                angle = -angle;
            }

            rectTransform.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }
    }

    public bool RotateCorrect()
    {
        float zRotation = transform.localRotation.eulerAngles.z;

        // Euler z comes back in 0 to 360, so -90 reads as 270 and folds to 90; myId is the target
        // in degrees and must be matched within 10.
        if (zRotation > 180)
        {
            zRotation = 360 - zRotation;
        }
        
        if (Mathf.Abs(zRotation - myId) < 10)
        {
            return true;
        }
        return false;
    }
}
