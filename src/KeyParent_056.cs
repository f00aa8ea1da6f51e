/*
 * After each key drag, checks whether every key is turned to its target; if so, it closes the mini
 * game and wins the stage 0.4 s later.
 */
using Escape.Core;
using UnityEngine;

public class KeyParent_056 : MonoBehaviour
{
	[SerializeField]
	private Key_056[] keys;
	[SerializeField]
	private MiniGame miniGame;

	public void CheckSuccess()
	{
		foreach (Key_056 key in this.keys)
		{
			if (!key.RotateCorrect())
			{
				return;
			}
		}
		this.OnSuccess();
	}

	private void OnSuccess()
	{
		this.miniGame.Close();
		Timer.Schedule(0.4f, delegate
		{
			StageBase.Instance.Win();
		}, this);
	}
}
