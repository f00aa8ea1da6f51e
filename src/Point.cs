/*
 * A tappable puzzle node that forwards pointer-down events to DrawController and keeps the
 * neighbours it can still move to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Point : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	private Image pointImage;

	public RectTransform rectTransform;

	public int id;

	public List<Point> nearPoints;

	private void Awake()
	{
		pointImage = base.transform.GetComponent<Image>();
		rectTransform = base.transform.GetComponent<RectTransform>();
		nearPoints = new List<Point>();
	}

	/// <summary>
	/// Duplicates are skipped, so a pair joined by several lines still gets only one entry.
	/// </summary>
	public void AddNearPoint(Point point)
	{
		if (!nearPoints.Contains(point))
		{
			nearPoints.Add(point);
		}
	}

	public void ChoosePoint()
	{
		pointImage.sprite = DrawController.Instance.activePointSprite;
	}

	public void UnChoosePoint()
	{
		pointImage.sprite = DrawController.Instance.pointSprite;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		DrawController.Instance.PointOnClick(this);
	}
}
