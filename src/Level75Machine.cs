/*
 * When its electronic effect fires, clears the hole-punch mini game, marks it as having paper, and
 * opens it.
 */
using Escape.Core;
using UnityEngine;

public class Level75Machine : ElectronicEffect
{
	[SerializeField] private MiniGame75_1 _miniGame;

	public override void Callback()
	{
		_miniGame.Reset();
		_miniGame.havePaper = true;
		_miniGame.Open();
	}
}
