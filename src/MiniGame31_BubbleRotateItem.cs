/*
 * A bubble that keeps the grid cell it was created in and tweens to a new world position. Any
 * unfinished move is killed, so a new rotation starts from wherever the bubble is now.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame31_BubbleRotateItem : MonoBehaviour
{
	/// <summary>
	/// 初始行
	/// </summary>
	public int OrigRow;
	/// <summary>
	/// 初始列
	/// </summary>
	public int OrigColumn;
	public Image BubbleImage;
	public RectTransform rectTransform;
	public bool isBlackBubble;
	public void DoMoveAnim(Vector3 targetPos)
	{
		moveAnimSeq?.Kill();
		moveAnimSeq = DG.Tweening.DOTween.Sequence();
		moveAnimSeq.Append(this.rectTransform.DOMove(targetPos, 0.45f, false)).SetEase(Ease.InOutSine);
	}
	private Sequence moveAnimSeq;

}
