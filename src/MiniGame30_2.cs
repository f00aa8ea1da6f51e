/*
 * Runs a four-digit combination lock. Each button steps its digit through the sprite list. When
 * all four digits equal the serialized answer string, the open button is destroyed, openPass is
 * shown and the mini-game closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame30_2 : MiniGame
{
	public override void Init()
	{
		base.Init();
		this.currentAnswer = new Dictionary<int, int>();
		this.currentAnswer.Add(0, 0);
		this.currentAnswer.Add(1, 0);
		this.currentAnswer.Add(2, 0);
		this.currentAnswer.Add(3, 0);
		this.answerDic = new Dictionary<int, int>();
		// Each of the first four characters of answer is parsed as one digit, so answer must start
		// with four digit characters. A digit stands for the index of the matching sprite in
		// passwordSprite.
		this.answerDic.Add(0, int.Parse(answer[0].ToString()));
		this.answerDic.Add(1, int.Parse(answer[1].ToString()));
		this.answerDic.Add(2, int.Parse(answer[2].ToString()));
		this.answerDic.Add(3, int.Parse(answer[3].ToString()));
	}

	protected override void AddGameEvents()
	{
		base.AddGameEvents();
		foreach (Button btn in this.passwordButtons)
		{
			btn.onClick.AddListener(delegate
			{
				// IndexOf finds the button's slot when it is clicked, so button i drives
				// currentAnswer[i] and passwordImages[i].
				this.OnClickPasswordBtn(this.passwordButtons.IndexOf(btn));
			});
		}
	}

	private void OnClickPasswordBtn(int i)
	{
		SoundHelper.PlaySound("item_click_hard");
		// Steps through the sprites and wraps around; with three sprites, repeated clicks give 1,
		// 2, 0, 1.
		this.currentAnswer[i] = (this.currentAnswer[i] + 1) % this.passwordSprite.Count;
		this.passwordImages[i].sprite = this.passwordSprite[this.currentAnswer[i]];
		this.CheckAnswer();
	}

	private void CheckAnswer()
	{
		for (int i = 0; i < 4; i++)
		{
			if (this.currentAnswer[i] != this.answerDic[i])
			{
				return;
			}
		}
		//解锁
		this.Win();
	}

	private void Win()
	{
		UnityEngine.Object.Destroy(this.openBtn);
		//密码打开
		this.openPass.gameObject.SetActive(true);
		//关闭小游戏
		this.Close();
	}

	[SerializeField]
	private List<Button> passwordButtons;

	[SerializeField]
	private List<Image> passwordImages;

	[SerializeField]
	private List<Sprite> passwordSprite;

	[SerializeField]
	private GameObject openPass;

	[SerializeField]
	private string answer;

	private Dictionary<int, int> answerDic;

	private Dictionary<int, int> currentAnswer;
}
