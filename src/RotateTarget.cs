/*
 * A button that turns in fixed steps on each click and reports when it reaches its target step.
 * The after-rotate callback runs on every click, and the win callback runs only when index equals
 * targetIndex. Both run at click time, before the tween finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RotateTarget : MonoBehaviour
{
	[SerializeField]
	private Button btn;
	[SerializeField]
	[Range(-360f, 360f)]
	private float rotate;
	[SerializeField]
	private float rotateDelay;
	[SerializeField]
	private int targetIndex;
	private int index;
	private Action afterRotate;
	private Action callback;
	private DG.Tweening.Sequence _sequence;

	public int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}

	private void Start()
	{
		this.btn.onClick.AddListener(this.OnClickBtn);
	}

	private void OnClickBtn()
	{
		SoundHelper.PlaySound("item_click_hard");
		// The number of steps is 360 divided by rotate: with rotate 90 there are four steps, and
		// index 3 wraps to 0.
		this.index = (this.index + 1) % (int)(360f / this.rotate);
		if (this._sequence != null)
		{
			this._sequence.Kill(false);
		}
		this._sequence = DOTween.Sequence();
		this._sequence.Append(this.btn.transform.DORotate(Vector3.forward * this.rotate * this.index, this.rotateDelay, RotateMode.Fast));
		if (this.afterRotate != null)
		{
			this.afterRotate();
		}
		if (this.CheckWin())
		{
			if (this.callback != null)
			{
				this.callback();
			}
		}
	}

	public void AddCallBack(Action action)
	{
		// The callback is assigned rather than added, so a second call replaces the earlier
		// callback.
		this.callback = action;
	}

	public void AddRotateCallBack(Action action)
	{
		this.afterRotate = action;
	}

	public bool CheckWin()
	{
		return this.index == this.targetIndex;
	}
}
