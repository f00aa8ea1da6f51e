/*
 * Lets the player drag a UI point, keeping it within a circle of radius maxArea around the center
 * transform. The end of each drag is reported through the callback given to Init.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MiniGame29_point : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler
{
	public Vector2 ancPos { get { return this.rect.anchoredPosition; } }

	public void Init(Action dragCallBack, Vector3 posDeviation)
	{
		this.DragCallBack = dragCallBack;
		this.posDeviation = posDeviation;
	}
	public void OnDrag(PointerEventData eventData)
	{
		// The mouse position is in screen pixels; subtracting posDeviation, set by Init, brings it
		// into the same anchored space as the center.
		Vector3 dragPos = Input.mousePosition - posDeviation;
		if (Vector3.Distance(dragPos, this.center.anchoredPosition) > _miniGame293.maxArea)
		{
			Vector3 centerPos = this.V2ToV3(this.center.anchoredPosition);
			// Outside the radius, the point is placed on the circle's edge along the drag
			// direction; e.g. center (0,0), maxArea 100 and a drag to (200,0) give (100,0).
			this.rect.anchoredPosition = (dragPos - centerPos).normalized * _miniGame293.maxArea + centerPos;
		}
		else
		{
			this.rect.anchoredPosition = dragPos;
		}
	}
	Vector3 V2ToV3(Vector2 pos)
	{
		return new Vector3(pos.x, pos.y);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		DragCallBack?.Invoke();
	}
	[SerializeField]
	private RectTransform center;
	[SerializeField]
	private MiniGame29_3 _miniGame293;
	private Action DragCallBack;
	public RectTransform rect;
	private Vector3 posDeviation;
}
