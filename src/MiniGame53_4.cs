/*
 * A picture lock. Each button cycles its picture through the choosePic sprites. Once every picture
 * equals the sprite at the same index in answers, the mini game is won, its open button is
 * destroyed and it closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame53_4 : MiniGame
{
	[SerializeField]
	private List<Button> passwords;
	[SerializeField]
	private List<Image> pics;
	[SerializeField]
	private List<Sprite> choosePic;
	[SerializeField]
	private List<Sprite> answers;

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
		// A sprite that is not in the list gives IndexOf -1, so the first click shows the first
		// choice; with four choices, index 3 wraps to 0.
		int nextIndex = (this.choosePic.IndexOf(this.pics[index].sprite) + 1) % this.choosePic.Count;
		this.pics[index].sprite = this.choosePic[nextIndex];
		this.CheckAnswer();
	}

	private void CheckAnswer()
	{
		for (int i = 0; i < this.pics.Count; i++)
		{
			if (this.pics[i].sprite != this.answers[i])
			{
				return;
			}
		}
		this.Succeed();
	}

	private void Succeed()
	{
		this.Win();
		UnityEngine.Object.Destroy(this.openBtn);
		this.Close();
	}
}
