/*
 * The draggable light of the club-and-shadow puzzle. Dropping it on target, or clicking it, moves
 * it to the end position, sets the shadow base to 50 and redraws the clubs, marks the light down
 * and runs the parent's check. A failed drop slides it back to the start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class LightMove : Nail, IPointerClickHandler, IEventSystemHandler
{
	[SerializeField]
	private ClubAndShadow[] clubAndShadows;
	[SerializeField]
	private ClubAndShadowParent clubAndShadowParent;
	private bool isDown;

	public override void OnEndDrag(PointerEventData eventData)
	{
		if (this.isMove)
		{
			if (this.CheckMoveSuccess())
			{
				this.rectTransform.DOAnchorPos(this.endRectTransform.anchoredPosition, 0.3f, false);
				foreach (ClubAndShadow clubAndShadow in this.clubAndShadows)
				{
					// With a base of 50, a club at level 1 gets a 100-unit shadow instead of 10.
					clubAndShadow.SetShadowHeight(50f);
					clubAndShadow.PlayLightDownAnim();
				}
				this.isMove = false;
				this.isDown = true;
				this.clubAndShadowParent.CheckCorrect();
			}
			else
			{
				this.rectTransform.DOAnchorPos(this.startRectTransform.anchoredPosition, 0.3f, false);
			}
		}
	}

	/// <summary>
	/// ClubAndShadowParent ignores every check until this returns true.
	/// </summary>
	public bool GetLightDown()
	{
		return this.isDown;
	}

	public void OnPointerClick(PointerEventData pointerEventData)
	{
		this.rectTransform.DOAnchorPos(this.endRectTransform.anchoredPosition, 0.3f, false);
		foreach (ClubAndShadow clubAndShadow in this.clubAndShadows)
		{
			clubAndShadow.SetShadowHeight(50f);
			clubAndShadow.PlayLightDownAnim();
		}
		this.isMove = false;
		this.isDown = true;
		this.clubAndShadowParent.CheckCorrect();
	}
}
