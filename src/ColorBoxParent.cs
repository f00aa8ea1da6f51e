using DG.Tweening;
using Escape.Core;
using UnityEngine;

public class ColorBoxParent : MonoBehaviour
{
	[SerializeField]
	private ColorBox[] colorBoxs;

	[SerializeField]
	private ClickScaleAnim clickScale;

	public void Awake()
	{
		for (int i = 0; i < colorBoxs.Length; i++)
		{
			colorBoxs[i].Init();
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < colorBoxs.Length; i++)
		{
			colorBoxs[i].Dispose();
		}
	}

	/// <summary>
	/// Called after every box click. Wins only if every box matches; an empty array never wins
	/// because allMatch stays false.
	/// </summary>
	public void ClickFinish()
	{
		bool allMatch = false;
		for (int i = 0; i < colorBoxs.Length; i++)
		{
			if (colorBoxs[i].IsEquation())
			{
				allMatch = true;
				continue;
			}
			allMatch = false;
			break;
		}
		if (allMatch)
		{
			clickScale.OnCloseClicked();
			// Win fires 0.4 s after the close animation starts. The timer is scheduled with this
			// component as owner.
			Timer.Schedule(0.4f, delegate
			{
				StageBase.Instance.Win();
			}, this);
		}
	}
}
