/*
 * Shows the cabinet broken when the callback runs: the sprite is swapped and the broken overlay
 * and glass fragment appear. Raycasts, the Element component and the collider are turned off, so
 * the cabinet no longer reacts.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level57_GlassCabinet : ElectronicEffect
{
	[SerializeField]
	private Image cabinet;
	[SerializeField]
	private Sprite cabinetBad;
	[SerializeField]
	private GameObject cabinetBad2;
	[SerializeField]
	private Image GlassFragment;
	[SerializeField]
	private Element element;
	[SerializeField]
	private BoxCollider2D _collider2D;

	public override void Callback()
	{
		this.cabinet.sprite = this.cabinetBad;
		this.cabinetBad2.SetActive(true);
		this.GlassFragment.gameObject.SetActive(true);
		this.cabinet.raycastTarget = false;
		this.element.enabled = false;
		this._collider2D.enabled = false;
	}
}
