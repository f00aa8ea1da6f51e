/*
 * Digit lock mini game: each button advances the digit text at its own index, with 9 wrapping to
 * 0, and mirrors it into miniText when that list is long enough. After each press the digits are
 * joined and compared with answer. On a match it runs the registered callback, disables openBtn,
 * optionally moves rect, calls SucceedCallBack, optionally wins the stage, and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGamePassword : MiniGame
{
	[SerializeField] private List<Button> buttons;
	[SerializeField] private List<Text> numbers;
	[SerializeField] private List<Text> miniText;
	[SerializeField] private string answer;
	[SerializeField] private bool win;
		
	private Action callBack;
	
	[SerializeField, Header("move target , not necessary")]
	public Vector3 moveTargetPos;
	[SerializeField] private float delay;
	[SerializeField] private RectTransform rect;
	
	protected override void AddGameEvents()
	{
		base.AddGameEvents();

		foreach (var btn in buttons)
		{
			// foreach gives each lambda its own btn, so every button reports itself.
			btn.onClick.AddListener(() => { OnBtnClick(btn); });
		}
	}

	protected override void RemoveGameEvents()
	{
		base.RemoveGameEvents();

		foreach (var button in buttons)
		{
			button.onClick.RemoveAllListeners();
		}

	}

	public void AddCallBack(Action action)
	{
		callBack = action;
	}

	private void OnBtnClick(Button btn)
	{
		// buttons, numbers and the optional miniText are parallel lists matched by index, and the
		// number text must parse as an int.
		var index = buttons.IndexOf(btn);

		var nextDigit = int.Parse(numbers[index].text) + 1;
		numbers[index].text = (nextDigit % 10).ToString();

		if (!CollectionHelper.IsNullOrEmpty(miniText) && miniText.Count > index)
		{
			miniText[index].text = (nextDigit % 10).ToString();
		}

		if (CheckAnswer())
		{
			Succeed();
		}
	}

	bool CheckAnswer()
	{
		var sb = new StringBuilder();

		foreach (var number in numbers)
		{
			sb.Append(number.text);
		}

		if (answer.SequenceEqual(sb.ToString()))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private void Succeed()
	{
		callBack?.Invoke();
		openBtn.enabled = false;
		DoMove();
		SucceedCallBack();
		if (win)
		{
			StageBase.Instance.Win();
		}

		Close();
	}

	void DoMove()
	{
		if (null != rect)
		{
			// delay is used as the tween's duration; the move itself starts after a fixed 0.3 s.
			rect.DOLocalMove(moveTargetPos, delay).SetDelay(0.3f);
		}
	}
}
