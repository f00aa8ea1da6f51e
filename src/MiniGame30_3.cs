/*
 * Runs a car-steering mini-game. While it is open, each left click is turned into a point in the
 * parent's local space. That point either moves the mask image to it or slides the car
 * horizontally to it, depending on which of two rectangles holds the click. Opening starts the
 * hinders and the flag, and closing stops them. DoReset puts the car back at its starting spot and
 * blinks it. Tweens are rebuilt through ResetSequence, so a new click cancels the previous
 * movement.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame30_3 : MiniGame
{
	private struct Area
	{
		public float min_x;
		public float max_x;
		public float min_y;
		public float max_y;
	}
	public bool Open { get { return open; } }
	public override void Init()
	{
		base.Init();
		canvas = GameObject.Find("GameController").GetComponent<Canvas>();
		posDeviation = new Vector2(Screen.width / 2, Screen.height / 2);
		// Bounds assume centered pivots and the same space as the converted click; e.g.
		// anchoredPosition (0,0) and size (200,100) give x from -100 to 100 and y from -50 to 50.
		MaskArea.min_x = maskArea.anchoredPosition.x - maskArea.sizeDelta.x / 2;
		MaskArea.max_x = maskArea.anchoredPosition.x + maskArea.sizeDelta.x / 2;
		MaskArea.min_y = maskArea.anchoredPosition.y - maskArea.sizeDelta.y / 2;
		MaskArea.max_y = maskArea.anchoredPosition.y + maskArea.sizeDelta.y / 2;
		CarArea.min_x = carArea.anchoredPosition.x - carArea.sizeDelta.x / 2;
		CarArea.max_x = carArea.anchoredPosition.x + carArea.sizeDelta.x / 2;
		CarArea.min_y = carArea.anchoredPosition.y - carArea.sizeDelta.y / 2;
		CarArea.max_y = carArea.anchoredPosition.y + carArea.sizeDelta.y / 2;
		carOriPos = car.rectTransform.anchoredPosition;
	}

	protected override void AfterOpen()
	{
		base.AfterOpen();
		open = true;
		foreach (var item in hinders)
		{
			item.StartGame();
		}
		flag.StartGame();
	}
	public override void Close()
	{
		base.Close();
		open = false;
		foreach (var item in hinders)
		{
			item.StopGame();
		}
		flag.StopGame();
	}
	private void Update()
	{
		if (!open)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			Vector2 pos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.parent.GetComponent<RectTransform>(), Input.mousePosition, canvas.worldCamera, out pos);
			InputPos(pos);
		}
	}
	public void InputPos(Vector3 pos)
	{
		// The mask area is tested first, so a click inside both areas moves only the mask.
		if (CheckInArea(pos, MaskArea))
		{
			DoMask(pos);
		}else if (CheckInArea(pos, CarArea))
		{
			DoCar(pos);
		}
	}
	private void DoMask(Vector3 pos)
	{
		maskSequence = ResetSequence(maskSequence);
		maskSequence.Append(this.mask.rectTransform.DOLocalMove(pos, 0.5f, false));
	}

	private void DoCar(Vector3 pos)
	{
		UnityUtil.SetAlpha(car, 1f);
		carSequence = ResetSequence(carSequence);
		carSequence.Append(this.car.rectTransform.DOLocalMoveX(pos.x, 0.5f, false));
	}

	private bool CheckInArea(Vector3 pos, Area area)
	{
		return pos.x >= area.min_x && pos.x <= area.max_x && pos.y >= area.min_y && pos.y <= area.max_y;
	}

	public void DoReset()
	{
		this.car.rectTransform.anchoredPosition = carOriPos;
		UnityUtil.SetAlpha(car, 1f);
		carSequence = ResetSequence(carSequence);
		carSequence.Append(car.DOFade(0f, 0.3f));
		carSequence.Append(car.DOFade(1f, 0.3f));
		// The fade-out and fade-in pair runs three times, a blink lasting 1.8 seconds.
		carSequence.SetLoops(3);
	}

	private Sequence ResetSequence(Sequence sequence)
	{
		if (sequence != null)
		{
			// Killing the old sequence stops its tween from competing with the new one on the same
			// transform.
			sequence.Kill();
		}

		sequence = DOTween.Sequence();
		return sequence;
	}

	[SerializeField]
	private Image mask;
	[SerializeField]
	private Image car;
	[SerializeField]
	private RectTransform maskArea;
	[SerializeField]
	private RectTransform carArea;
	[SerializeField]
	private List<MiniGame30_Hinder> hinders;
	[SerializeField]
	private MiniGame30_Flag flag;
	private Area MaskArea;
	private Area CarArea;
	[SerializeField]
	private Canvas canvas;
	private Vector3 posDeviation;
	private Sequence maskSequence;
	private Sequence carSequence;
	private Vector2 carOriPos;
	private bool open;
}
