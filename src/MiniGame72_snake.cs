/*
 * Registers CheckSuccess with every picture item; once each item reports a correct answer, the
 * open button is destroyed and the mini game closes.
 */
using System.Collections.Generic;
using Escape.Core;
using UnityEngine;

public class MiniGame72_snake : MiniGame
{
	[SerializeField] private List<ClickChangePic> items;
	
	public override void Init()
	{
		base.Init();
		InitItems();
	}

	void InitItems()
	{
		foreach (var item in items)
		{
			item.AddCallBack(CheckSuccess);
		}
	}

	void CheckSuccess()
	{
		bool allSucceed = true;
		foreach (var item in items)
		{
			// && stops calling CheckAnswer after the first failing item.
			allSucceed = (allSucceed && item.CheckAnswer());
		}

		if (allSucceed)
		{
			Destroy(openBtn.gameObject);
			Close();
		}
	}
}
