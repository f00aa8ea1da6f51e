/*
 * Lets the player turn a key by dragging around the centre of its parent, then asks the parent to
 * check all keys when the drag ends. The drag start records the offset between the key's rotation
 * and the pointer's angle, so the key turns from where it is instead of snapping to the pointer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Key_056 : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
{
	[SerializeField]
	private KeyParent_056 keyParent;
	public RectTransform rectTransform;
	[SerializeField]
	private Canvas canvas;
	[SerializeField]
	private int myId;
	private float startAngle;
	private float handAngle;
	private RectTransform parentRectTransform;

	private void Start()
	{
		this.Init();
	}

	public virtual void Init()
	{
		this.canvas = GameObject.Find("GameController").GetComponent<Canvas>();
		this.parentRectTransform = this.rectTransform.parent.GetComponent<RectTransform>();
		// Pointer hits on pixels with alpha under 0.5 are ignored, so only the visible key shape
		// reacts.
		this.rectTransform.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.5f;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		Vector3 position = eventData.position;
		this.startAngle = base.transform.localRotation.eulerAngles.z;
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(this.parentRectTransform, position, this.canvas.worldCamera, out localPoint);
		// Vector2.Angle is unsigned, so the sign comes from the side: a point at (1, 1) gives -45,
		// matching positive z as counter-clockwise.
		this.handAngle = Vector2.Angle(new Vector2(0f, 1f), localPoint);
		if (localPoint.x > 0f)
		{
			this.handAngle = -this.handAngle;
		}
		this.startAngle -= this.handAngle;
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector3 position = eventData.position;
		this.DragMove(position);
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		this.keyParent.CheckSuccess();
	}

	public void DragMove(Vector3 screenPosition)
	{
		Vector2 localPoint;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(this.parentRectTransform, screenPosition, this.canvas.worldCamera, out localPoint))
		{
			float angle = Vector2.Angle(new Vector2(0f, 1f), localPoint);
			if (localPoint.x > 0f)
			{
				angle = -angle;
			}
			angle += this.startAngle;
			this.rectTransform.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
		}
	}

	public bool RotateCorrect()
	{
		float z = base.transform.localRotation.eulerAngles.z;
		int targetAngle = this.myId;
		// myId is the target angle in degrees and euler z lies between 0 and 360, so for target 0
		// a value of 355 is compared with 360 and passes the 10 degree tolerance.
		if (this.myId == 0 && z > 350f && z < 360f)
		{
			targetAngle = 360;
		}
		return Mathf.Abs(z - targetAngle) < 10f;
	}
}
