/*
 * Mini game whose cover image is put back at local zero on each open and follows the mouse while
 * dragged.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class MiniGame72_SnakeCover : MiniGame, IDragHandler
{
	[SerializeField] private Image cover;

	public override void Open()
	{
		base.Open();
		cover.transform.localPosition = Vector3.zero;
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Reads Input.mousePosition through Camera.main rather than the position in eventData.
		cover.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition).V3ToV2();
	}
}
