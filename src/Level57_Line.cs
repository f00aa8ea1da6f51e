/*
 * Its callback swaps the broken line for the repaired one and sets bl_repair, which the wall
 * painting polls.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level57_Line : ElectronicEffect
{
	[SerializeField]
	private Image Line;
	[SerializeField]
	private Image LineRepair;
	[HideInInspector]
	public bool bl_repair;

	public override void Callback()
	{
		this.LineRepair.gameObject.SetActive(true);
		this.Line.gameObject.SetActive(false);
		this.bl_repair = true;
	}
}
