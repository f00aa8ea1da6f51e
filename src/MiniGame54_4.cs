/*
 * Turns three linked wheels from one button. Every click advances a step counter and tweens all
 * wheels to new absolute angles. The first and third wheels turn one way, and the second turns the
 * other way with a 12 degree offset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MiniGame54_4 : MiniGame
{
	[SerializeField]
	private Button wheel1;
	[SerializeField]
	private Image wheel2;
	[SerializeField]
	private Image wheel3;
	private DG.Tweening.Sequence wheelRotateSequence;
	private const float rotateValue = 20f;
	private int step;

	protected override void OnDestroy()
	{
		DG.Tweening.Sequence sequence = this.wheelRotateSequence;
		if (sequence != null)
		{
			sequence.Kill(false);
		}
		base.OnDestroy();
	}

	protected override void AddGameEvents()
	{
		base.AddGameEvents();
		this.wheel1.onClick.AddListener(this.OnClickWheelBtn);
	}

	protected override void RemoveGameEvents()
	{
		base.RemoveGameEvents();
		this.wheel1.onClick.RemoveAllListeners();
	}

	private void OnClickWheelBtn()
	{
		SoundHelper.PlaySound("item_click_hard");
		// Eighteen steps of 20 degrees make a full turn, so step 17 wraps to 0. Step 3 gives -60
		// for wheels one and three and 72 for wheel two.
		this.step = (this.step + 1) % 18;
		this.wheelRotateSequence = this.ResetSequence(this.wheelRotateSequence);
		this.wheelRotateSequence.Append(this.wheel1.transform.DOLocalRotate(Vector3.forward * -rotateValue * this.step, 0.2f, RotateMode.Fast));
		this.wheelRotateSequence.Join(this.wheel2.transform.DOLocalRotate(Vector3.forward * (rotateValue * this.step + 12f), 0.2f, RotateMode.Fast));
		this.wheelRotateSequence.Join(this.wheel3.transform.DOLocalRotate(Vector3.forward * -rotateValue * this.step, 0.2f, RotateMode.Fast));
	}
}
