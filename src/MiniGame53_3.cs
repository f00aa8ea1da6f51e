/*
 * A digit lock. Each button raises its matching text digit by one, wrapping from 9 to 0, and after
 * each click the texts are joined and compared with the answer. On a match the open object
 * appears, the open button is destroyed and the mini game closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame53_3 : MiniGame
{
	[SerializeField]
	private List<Button> passwords;
	[SerializeField]
	private List<Text> messages;
	[SerializeField]
	private string answer;
	[SerializeField]
	private GameObject openObj;

	protected override void AddGameEvents()
	{
		base.AddGameEvents();
		foreach (Button btn in this.passwords)
		{
			btn.onClick.AddListener(delegate
			{
				this.OnClickPassword(btn);
			});
		}
	}

	protected override void RemoveGameEvents()
	{
		base.RemoveGameEvents();
		foreach (Button button in this.passwords)
		{
			button.onClick.RemoveAllListeners();
		}
	}

	private void OnClickPassword(Button btn)
	{
		int index = this.passwords.IndexOf(btn);
		// The text must hold an integer, and the button and text lists pair up by index.
		this.messages[index].text = ((int.Parse(this.messages[index].text) + 1 <= 9) ? (int.Parse(this.messages[index].text) + 1) : 0).ToString();
		this.CheckAnswer();
	}

	private void CheckAnswer()
	{
		StringBuilder stringBuilder = new StringBuilder("");
		foreach (Text text in this.messages)
		{
			stringBuilder.Append(text.text);
		}
		if (this.answer.SequenceEqual(stringBuilder.ToString()))
		{
			this.openObj.gameObject.SetActive(true);
			UnityEngine.Object.Destroy(this.openBtn);
			this.Close();
		}
	}
}
