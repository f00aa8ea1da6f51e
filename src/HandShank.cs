/*
 * Turns a lever with the pointer and reads its swings as a bit string. While dragging, the lever
 * rotates to face the pointer and its collider is enabled, so triggers named Left, Right and End
 * are only hit during a drag. The last two side triggers decide whether reaching End adds "1" or
 * "0" to `currentId`. The lever is solved when the end of that string equals `myId`, and `lib`
 * then fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Escape.Core;
using DG.Tweening;

public class HandShank : MonoBehaviour, IDragHandler, IEndDragHandler
{

    public RectTransform rectTransform;

    [SerializeField]
    Canvas canvas;
    [SerializeField]
    Image lib;
    [SerializeField]
    Image sweet;

    [SerializeField]
    string myId;

    RectTransform parentRectTransform;

    /// <summary>
    /// firstTrigger holds the previous side and secondTrigger the latest side; true means Right and
    /// false means Left.
    /// </summary>
    bool firstTrigger;
    bool secondTrigger;

    string currentId;

    void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        // Finds the canvas by the GameObject name "GameController", replacing any serialized
        // value.
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();

        // Recentres the lever one second after Init.
        Timer.Schedule(1.0f, () =>
        {
            rectTransform.anchoredPosition = Vector2.zero;
        }, this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        GetComponent<BoxCollider2D>().enabled = true;
        var screenPosition = eventData.position;
        DragMove(screenPosition);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        GetComponent<BoxCollider2D>().enabled = false;
        CheckAnswer();
    }

    public void DragMove(Vector3 screenPosition)
    {
        Vector2 localPos;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out localPos)) 
        {
            // Angle from straight down to the pointer, measured in the parent's local space. It is
            // negated on the left side so the lever swings both ways.
            float angleFromStartToTouchPos = Vector2.Angle(new Vector2(0, -1), localPos);
            if (localPos.x < 0)
            {
                angleFromStartToTouchPos = -angleFromStartToTouchPos;
            }
            rectTransform.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angleFromStartToTouchPos));
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "Left")
        {
            // Shifts the latest side into the previous one before recording Left.
            firstTrigger = secondTrigger;
            secondTrigger = false;
        }
        else if (other.name == "Right")
        {
            firstTrigger = secondTrigger;
            secondTrigger = true;
        }
        else if (other.name == "End")
        {
            // Because both flags start false, Right then End adds "1", while Left then End adds
            // nothing.
            if (!firstTrigger && secondTrigger)
            {
                currentId += "1";
                sweet.transform.DOLocalRotate(new Vector3(0, 0, -50), 0.3f).OnComplete(() => 
                {
                    sweet.transform.DOLocalRotate(Vector3.zero, 0.3f);
                });
            }
            else if (firstTrigger && !secondTrigger)
            {
                currentId += "0";
                sweet.transform.DOLocalRotate(new Vector3(0, 0, 50), 0.3f).OnComplete(() =>
                {
                    sweet.transform.DOLocalRotate(Vector3.zero, 0.3f);
                });
            }
            // Clears both sides so each bit needs a fresh pass across the sides.
            firstTrigger = false;
            secondTrigger = false;
            CheckAnswer();
        }
    }

    private void CheckAnswer()
    {
        if (string.IsNullOrEmpty(currentId))
        {
            return;
        }

        if (currentId.Length < myId.Length)
        {
            return;
        }

        // Compares from the last character backwards. Example: myId "10" and currentId "0110"
        // match on their last two characters.
        for (int i = 0; i < myId.Length; i++)
        {
            if (myId[myId.Length - 1 - i] != currentId[currentId.Length - 1 - i])
                return;
        }

        OnSuccessAnim();
    }

    private void OnSuccessAnim()
    {
        lib.DOFade(0.0f, 0.3f).OnComplete(() => 
        {
            lib.gameObject.SetActive(false);
        });
    }
}
