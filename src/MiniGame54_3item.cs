/*
 * Each click plays a sound and slides the rect right by one third of its width from where it
 * started, cycling through three stops and back to the start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MiniGame54_3item : MonoBehaviour
{
	[SerializeField]
	private Button btn;
	[SerializeField]
	private RectTransform rect;
	private DG.Tweening.Sequence _sequence;
	private int index;
	private Vector3 oriPos;

	private void Awake()
	{
		this.btn.onClick.AddListener(this.OnClickBtn);
		// The start is stored once so every move is measured from it; with a width of 300, index 2
		// targets the start plus 200.
		this.oriPos = this.rect.localPosition;
	}

	private void OnDestroy()
	{
		this.btn.onClick.RemoveAllListeners();
		DG.Tweening.Sequence sequence = this._sequence;
		if (sequence != null)
		{
			sequence.Kill(false);
		}
	}

	private void OnClickBtn()
	{
		SoundHelper.PlaySound("item_click_hard");
		this.index = (this.index + 1) % 3;
		DG.Tweening.Sequence sequence = this._sequence;
		if (sequence != null)
		{
			sequence.Kill(false);
		}
		this._sequence = DOTween.Sequence();
		this._sequence.Append(this.rect.DOLocalMoveX(this.oriPos.x + this.rect.sizeDelta.x / 3f * this.index, 0.3f, false));
	}
}
