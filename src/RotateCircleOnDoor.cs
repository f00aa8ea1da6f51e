/*
 * Opens a popup panel from a trigger button and reports a win once every RotateCircleItem matches.
 * Start stores the view's resting position and scale. Opening grows the view from the trigger
 * button to that rest state, and closing shrinks it back before hiding the panel. A win closes the
 * panel, disables the trigger and then calls StageBase.Instance.Win.
 */
using System;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class RotateCircleOnDoor : MonoBehaviour
{
	[Header("ShowPanel")]
	[SerializeField]
	private CanvasGroup selfCanvasGroup;

	[SerializeField]
	private Button triggerBtn;

	[SerializeField]
	private Image panel;

	[SerializeField]
	private CanvasGroup viewCanvasGroup;

	[SerializeField]
	private RectTransform viewRect;

	[SerializeField]
	private Button closeBtn;

	[Header("Game")]
	[SerializeField]
	private RotateCircleItem[] RotateCircleItems;

	[SerializeField]
	private Image middleCenterRotateImg;

	private Sequence showAnimSeq;

	private Vector3 origViewPos;

	private Vector3 origViewScale;

	private bool isWin;

	private bool isClose;

	protected virtual void Start()
	{
		InitItems();
		AddButtonEvt();
		// These are captured before anything moves the view, and every open animation returns to
		// them.
		origViewPos = viewRect.position;
		origViewScale = viewRect.localScale;
		panel.gameObject.SetActive(false);
	}

	private void InitItems()
	{
		for (int i = 0; i < RotateCircleItems.Length; i++)
		{
			// Each item gets its index and a click limit: 2 for item 1 and 3 for the rest.
			RotateCircleItems[i].Init(i, GetMaxClickTimesEachCircle(i));
		}
		// Taps on pixels of the centre image with alpha below 0.1 don't hit it.
		middleCenterRotateImg.alphaHitTestMinimumThreshold = 0.1f;
	}

	private int GetMaxClickTimesEachCircle(int id)
	{
		return id switch
		{
			0 => 3, 
			1 => 2, 
			2 => 3, 
			_ => 3, 
		};
	}

	public void OnSuccess()
	{
		// Starts true, so an empty item array counts as a win.
		bool allMatch = true;
		for (int i = 0; i < RotateCircleItems.Length; i++)
		{
			if (!RotateCircleItems[i].IsEquation())
			{
				allMatch = false;
				break;
			}
		}
		if (allMatch)
		{
			OnWinner();
		}
	}

	protected virtual void OnWinner()
	{
		SoundHelper.PlaySound("small_game_success");
		// The panel finishes closing before the trigger is disabled, and the win is reported 0.25
		// s after that.
		ClosePanelAnim(delegate
		{
			Sequence s = DOTween.Sequence();
			s.AppendCallback(delegate
			{
				triggerBtn.interactable = false;
			});
			s.AppendInterval(0.25f);
			s.AppendCallback(delegate
			{
				StageBase.Instance.Win();
			});
		});
	}

	protected virtual void OpenPanel()
	{
		SoundHelper.PlaySound("item_click_down");
		OpenPanelAnim();
	}

	protected virtual void OpenPanelAnim()
	{
		isClose = false;
		SoundHelper.PlaySound("small_game_show");
		// Scale (0,0,1) collapses the view onto the trigger button before it grows back.
		viewRect.localScale = Vector3.forward;
		viewRect.position = triggerBtn.transform.position;
		panel.gameObject.SetActive(true);
		panel.raycastTarget = true;
		panel.DOFade(0f, 0f);
		viewCanvasGroup.DOFade(0f, 0f);
		// Killing the running close sequence keeps its OnComplete from deactivating the panel that
		// is just opening.
		showAnimSeq.Kill();
		showAnimSeq = null;
		showAnimSeq = DOTween.Sequence();
		showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
		showAnimSeq.Join(viewCanvasGroup.DOFade(1f, 0.5f));
		showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
		showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
	}

	protected virtual void ClosePanelAnim(Action endCallback = null)
	{
		// Repeated close calls are ignored until the panel opens again, but a win's close still
		// runs, so its callback reports the win.
		if (!isClose || endCallback != null)
		{
			isClose = true;
			SoundHelper.PlaySound("small_game_hide");
			showAnimSeq.Kill();
			showAnimSeq = null;
			showAnimSeq = DOTween.Sequence();
			showAnimSeq.Append(panel.DOFade(0f, 0.5f));
			showAnimSeq.Join(viewCanvasGroup.DOFade(0f, 0.5f));
			showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
			showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
			showAnimSeq.OnComplete(delegate
			{
				endCallback?.Invoke();
				// Input blocking and the panel object stay active until the fade ends.
				panel.raycastTarget = false;
				panel.gameObject.SetActive(false);
			});
		}
	}

	protected virtual void AddButtonEvt()
	{
		triggerBtn.onClick.AddListener(OpenPanel);
		closeBtn.onClick.AddListener(OnCloseBtnClicked);
	}

	protected virtual void RemoveButtonEvt()
	{
		triggerBtn.onClick.RemoveAllListeners();
		closeBtn.onClick.RemoveAllListeners();
	}

	protected virtual void OnCloseBtnClicked()
	{
		ClosePanelAnim();
	}

	protected virtual void OnDestroy()
	{
		RemoveButtonEvt();
	}
}
