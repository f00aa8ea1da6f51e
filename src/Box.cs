/*
 * Drags a UI box inside its parent rectangle and places it where BoxParent decides. OnBeginDrag
 * saves the start position. OnDrag and OnEndDrag act only while BoxParent lets this id move, and a
 * release that BoxParent rejects puts the box back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Box : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
{
	public int id;

	public RectTransform rectTransform;

	[SerializeField]
	private BoxParent boxParent;

	private Transform oldParentTransform;

	private Vector3 oldPosition;

	private Canvas canvas;

	private RectTransform parentRectTransform;

	private void Start()
	{
		// Needs a scene object named GameController with a Canvas, whose worldCamera DragMove uses
		// to map pointer points.
		canvas = GameObject.Find("GameController").GetComponent<Canvas>();
		parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		SoundHelper.PlaySound("item_click_down");
		oldParentTransform = rectTransform.parent;
		oldPosition = rectTransform.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (boxParent.GetBoxCanMove(id))
		{
			DragMove(eventData.position);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		SoundHelper.PlaySound("item_click_up");
		if (!boxParent.GetBoxCanMove(id))
		{
			return;
		}
		Vector3 position = rectTransform.position;
		if (boxParent.GetBoxPosition(position, rectTransform.sizeDelta, id, out var result))
		{
			rectTransform.position = result;
		}
		else
		{
			// No slot was offered, so the box returns to where this drag began.
			rectTransform.position = oldPosition;
		}
	}

	public void DragMove(Vector3 screenPosition)
	{
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out var localPoint))
		{
			rectTransform.localPosition = localPoint;
		}
	}
}
