/*
 * A handle code lock. Each handle button cycles its handle through four positions, and after every
 * click the joined positions are compared with the answer string. On a match the mini game closes,
 * the open button stops taking clicks and, 0.4 s later, slides up 150 units.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HandlePassword_052 : MonoBehaviour
{
	[SerializeField]
	private Button[] handleButtons;
	[SerializeField]
	private Image[] handles;
	[SerializeField]
	private Button openButton;
	[SerializeField]
	private MiniGame miniGame;
	[SerializeField]
	private string answer;
	[SerializeField]
	private int[] currentAnswer;
	private float normalizeHeight = 144f;
	private float initPosY = -215.5f;

	private void Awake()
	{
		for (int i = 0; i < this.handleButtons.Length; i++)
		{
			// The loop counter is copied so each listener keeps its own handle index.
			int index = i;
			this.handleButtons[i].onClick.AddListener(delegate
			{
				this.OnHandleClick(index);
			});
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < this.handleButtons.Length; i++)
		{
			this.handleButtons[i].onClick.RemoveAllListeners();
		}
	}

	private void OnHandleClick(int index)
	{
		if (this.currentAnswer[index] == 3)
		{
			this.currentAnswer[index] = 0;
		}
		else
		{
			this.currentAnswer[index]++;
		}
		Vector3 localPosition = this.handles[index].rectTransform.localPosition;
		// Handle height is -215.5 plus 144 per step, so value 2 places it at 72.5.
		this.handles[index].rectTransform.localPosition = new Vector3(localPosition.x, this.initPosY + this.normalizeHeight * this.currentAnswer[index], localPosition.z);
		string text = string.Empty;
		for (int i = 0; i < this.currentAnswer.Length; i++)
		{
			text += this.currentAnswer[i].ToString();
		}
		if (this.answer == text)
		{
			this.miniGame.Close();
			this.openButton.interactable = false;
			Timer.Schedule(0.4f, delegate
			{
				this.openButton.transform.DOLocalMoveY(this.openButton.transform.localPosition.y + 150f, 0.45f, false);
			}, this);
		}
	}
}
