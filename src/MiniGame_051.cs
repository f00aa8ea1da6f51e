/*
 * Opening this mini game also calls ShowLight on its jigsaw after the base opening.
 */
using UnityEngine;

public class MiniGame_051 : MiniGame
{
	[SerializeField]
	private CircleLightJigsaw jigsaw;

	public override void Open()
	{
		base.Open();
		this.jigsaw.ShowLight();
	}
}
