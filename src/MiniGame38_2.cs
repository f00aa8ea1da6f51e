/*
 * Turns three wheels together on each click of the first wheel, stepping 20° at a time through 18
 * positions.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame38_2 : MiniGame
{
	[SerializeField]
	private Button wheel1;
	[SerializeField]
    private Image wheel2;
	[SerializeField]
    private Image wheel3;

	private Sequence wheelRotateSequence;

	private const float rotateValue = 20f;

	private int step;

	protected override void OnDestroy()
	{
		wheelRotateSequence?.Kill();
		base.OnDestroy();
	}

	protected override void AddGameEvents()
	{
		base.AddGameEvents();
		wheel1.onClick.AddListener(OnClickWheelBtn);
	}

	protected override void RemoveGameEvents()
	{
		base.RemoveGameEvents();
		wheel1.onClick.RemoveAllListeners();
	}

	private void OnClickWheelBtn()
	{
		// Step wraps 17 → 0 and angles are absolute: step 3 puts the outer wheels at -60° and the
		// middle one at 72°, turning the other way with a 12° offset.
		step = (step + 1) % 18;
		wheelRotateSequence = ResetSequence(wheelRotateSequence);
		wheelRotateSequence.Append(wheel1.transform.DOLocalRotate(Vector3.forward * -rotateValue * step, 0.2f));
		wheelRotateSequence.Join(wheel2.transform.DOLocalRotate(Vector3.forward * (rotateValue * step + 12), 0.2f));
		wheelRotateSequence.Join(wheel3.transform.DOLocalRotate(Vector3.forward * -rotateValue * step, 0.2f));
	}
}
