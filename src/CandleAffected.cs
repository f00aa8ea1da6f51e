/*
 * Swaps the candle for its replacement when the callback runs, and turns on the cloth collider so
 * the cloth can be hit.
 */
using UnityEngine;

public class CandleAffected : ElectronicEffect
{
	[SerializeField]
	private GameObject candle;
	[SerializeField]
	private GameObject candle_new;
	[SerializeField]
	private BoxCollider2D clothCollider;

	public override void Callback()
	{
		this.clothCollider.enabled = true;
		this.candle_new.SetActive(true);
		this.candle.SetActive(false);
	}
}
