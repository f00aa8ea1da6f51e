/*
 * A note sequence lock. Each button plays its own marimba sound and appends its list index to the
 * input, which keeps only the latest presses up to the length of the answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame57_1 : MiniGame
{
	[SerializeField]
	private List<Button> buttons;
	[SerializeField]
	private string answer;
	[SerializeField]
	private GameObject closeItem;
	private string currentAnswer = "";

	protected override void AddGameEvents()
	{
		base.AddGameEvents();
		foreach (Button btn in this.buttons)
		{
			btn.onClick.AddListener(delegate
			{
				this.OnClickBtn(btn);
			});
		}
	}

	protected override void RemoveGameEvents()
	{
		base.RemoveGameEvents();
		foreach (Button button in this.buttons)
		{
			button.onClick.RemoveAllListeners();
		}
	}

	private void OnClickBtn(Button btn)
	{
		int value = this.buttons.IndexOf(btn);
		SoundHelper.PlaySound("marimba_" + value);
		this.currentAnswer += value;
		// Dropping the oldest characters makes a sliding window: with an answer of 012, presses 3,
		// 0, 1, 2 give 3012, which is trimmed to 012 and matches.
		while (this.currentAnswer.Length > this.answer.Length)
		{
			this.currentAnswer = this.currentAnswer.Remove(0, 1);
		}
		if (this.answer.SequenceEqual(this.currentAnswer))
		{
			// Without a close item a match wins the stage; otherwise the item is hidden and the
			// open button slides 600 units to the right.
			if (null == this.closeItem)
			{
				StageBase.Instance.Win();
			}
			else
			{
				this.closeItem.SetActive(false);
				this.openBtn.transform.DOLocalMoveX(this.openBtn.transform.localPosition.x + 600f, 0.6f, false);
			}
			this.Close();
		}
	}
}
