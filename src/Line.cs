/*
 * A puzzle line that swaps its sprite between undrawn, drawn and error states and stores the two
 * Points at its ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Line : MonoBehaviour
{
	private Image lineImage;

	public RectTransform rectTransform;

	public int id;

	public bool isDraw;

	public Point leftPoint;

	public Point rightPoint;

	public float halfLineLength;

	private Tweener errorTweener;

	private void Awake()
	{
		lineImage = base.transform.GetComponent<Image>();
		rectTransform = base.transform.GetComponent<RectTransform>();
		// The line lies along its local y axis, so half its height is the distance from its centre
		// to each end.
		halfLineLength = rectTransform.sizeDelta.y / 2f;
	}

	public void DrawLine()
	{
		// Stops a pending error flash, whose OnComplete would call InitLine and undo this draw.
		errorTweener.Kill();
		lineImage.transform.localScale = Vector2.one;
		isDraw = true;
		lineImage.sprite = DrawController.Instance.activeLineSprite;
	}

	public void InitLine()
	{
		isDraw = false;
		lineImage.sprite = DrawController.Instance.lineSprite;
	}

	public void ShowErrorLine()
	{
		if (isDraw)
		{
			lineImage.sprite = DrawController.Instance.errorLineSprite;
			errorTweener = lineImage.transform.DOScale(Vector2.one * 1.1f, 0.3f).SetLoops(3).OnComplete(InitLine);
		}
	}
}
