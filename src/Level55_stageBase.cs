/*
 * Opens the walls once both lights are turned to their targets. The rotate callback of each light
 * runs CheckAnswer, and when both match, the walls slide apart to x -700 and 700 over one second.
 */
using System;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level55_stageBase : StageBase
{
	[SerializeField]
	private RotateTarget light_l;
	[SerializeField]
	private RotateTarget light_r;
	[SerializeField]
	private Image wall_L;
	[SerializeField]
	private Image wall_R;
	private DG.Tweening.Sequence wallSequence;

	protected override void Awake()
	{
		base.Awake();
		this.AddEvents();
	}

	private void AddEvents()
	{
		this.light_l.AddRotateCallBack(this.CheckAnswer);
		this.light_r.AddRotateCallBack(this.CheckAnswer);
	}

	private void CheckAnswer()
	{
		if (this.light_l.CheckWin() && this.light_r.CheckWin())
		{
			this.DoWallMove();
			// Removing the Button components stops further clicks, so the solved lights stay in
			// place.
			UnityEngine.Object.Destroy(this.light_l.GetComponent<Button>());
			UnityEngine.Object.Destroy(this.light_r.GetComponent<Button>());
		}
	}

	private void DoWallMove()
	{
		this.wallSequence = this.ResetSequence(this.wallSequence);
		this.wallSequence.Append(this.wall_L.rectTransform.DOLocalMoveX(-700f, 1f, false));
		this.wallSequence.Join(this.wall_R.rectTransform.DOLocalMoveX(700f, 1f, false));
	}

	private DG.Tweening.Sequence ResetSequence(DG.Tweening.Sequence sequence)
	{
		// Killing the old sequence first stops a repeated call from running two wall tweens at
		// once.
		if (sequence != null)
		{
			sequence.Kill(false);
		}
		sequence = DOTween.Sequence();
		return sequence;
	}
}
