/*
 * Runs a hexagonal bubble-rotation puzzle. After the opening animation, it builds a hexagon of
 * clickable points, each holding a bubble. It then hides some bubbles and swaps them into other
 * points to set up the starting puzzle. Clicking an interior point turns the six surrounding
 * bubbles one step clockwise. The puzzle is won when every point reports that its bubble is in the
 * right place. The trigger removes the ray mask and reveals the hidden bubbles.
 */
using DG.Tweening;
using Escape.Core;
using System.Collections.Generic;
using UnityEngine;

public class MiniGame31_BubbleRotate : MiniGame
{
	/// <summary>
	/// Number of rows in a hexagon with bubbleNumOnSide points per edge; the default of 3 gives 5
	/// rows.
	/// </summary>
	private int rowNum { get { return ((bubbleNumOnSide * 2) - 1); } }
	private float lineSpacing { get { return cellSpacing * 2; } }

    	public override void Init()
	{
		base.Init();
		rayMask.gameObject.SetActive(true);
		trigger.callBack = OnTrigger;
  }
	/// <summary>
	/// The panel scales, moves to the world origin and fades in together over 0.5 s. The grid is
	/// built only in the completion callback, and isInited means that happens on the first open
	/// only; later opens keep the existing bubbles.
	/// </summary>
	protected override void OpenRect(RectTransform rect, CanvasGroup group)
	{
		rect.gameObject.SetActive(true);
		startSeq = DG.Tweening.DOTween.Sequence();
		startSeq.Append(rect.DOScale(1f, 0.5f));
		startSeq.Join(rect.DOMove(Vector3.zero, 0.5f, false));
		startSeq.Join(group.DOFade(1f, 0.5f));
		startSeq.OnComplete(() =>
		{
			if (!isInited)
			{
				// Bubbles stay invisible while they are placed and shuffled, then fade in at the
				// end.
				bubblesContentGroup.alpha = 0;
				isInited = true;
				// 生成每行的点
				linePointInfoDict = GeneratePoint();
				// 设置点的位置并生成气泡

				GeneratePosition(linePointInfoDict);
				//设置初始气泡状态
				SetStartState();
					// SetStartState must run first to fill the coordinate lists, in which x is the
					// row key and y the index within that row. Points in exchangeRowBefore become
					// black points whose bubbles turn blue and are hidden.
					hidePoints = new List<MiniGame31_BubbleRotatePoint>();
				for (int i = 0; i < exchangeRowBefore.Count; i++)
				{
					int x = (int)exchangeRowBefore[i].x;
					int y = (int)exchangeRowBefore[i].y;

					var point = linePointInfoDict[x][y];
					point.isBlackPoint = true;
					point.bubbleRotateItem.isBlackBubble = true;
					point.bubbleRotateItem.BubbleImage.sprite = blueBubble;
					point.bubbleRotateItem.gameObject.SetActive(false);
					hidePoints.Add(point);
				}
				changePoint = new List<MiniGame31_BubbleRotatePoint>();
				for (int i = 0; i < exchangeRowAfter.Count; i++)
				{
					int x = (int)exchangeRowAfter[i].x;
					int y = (int)exchangeRowAfter[i].y;
					changePoint.Add(linePointInfoDict[x][y]);
				}

				// Pairs are matched by index, so both lists need the same length, five here. Each
				// hidden bubble trades position and owning point with the bubble at its change
				// point. E.g. the hidden bubble from (0,1) ends up owned by point (1,2).
				for (int i = 0; i < hidePoints.Count; i++)
				{
					var swapTemp = changePoint[i].bubbleRotateItem;
					swapTemp.transform.position = hidePoints[i].Pos;
					hidePoints[i].bubbleRotateItem.transform.position = changePoint[i].Pos;
					changePoint[i].bubbleRotateItem = hidePoints[i].bubbleRotateItem;
					hidePoints[i].bubbleRotateItem = swapTemp;
				}

				bubblesContentGroup.DOFade(1f, 0.35f).SetEase(Ease.InSine);
			}
		});

	}

	/// <summary>
	/// Shows the bubbles now owned by the change points, which after the initial swap are the
	/// hidden blue bubbles.
	/// </summary>
	private void OnTrigger()
	{
		rayMask.gameObject.SetActive(false);
		foreach (var item in changePoint)
		{
			item.bubbleRotateItem.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// The fixed (row, column) pairs fit the default grid of 3 points per side, whose rows hold 3,
	/// 4, 5, 4 and 3 points; a smaller grid puts some of them out of range.
	/// </summary>
	private void SetStartState()
	{
		exchangeRowBefore = new List<Vector2>();
		exchangeRowBefore.Add(new Vector2(0, 1));
		exchangeRowBefore.Add(new Vector2(1, 0));
		exchangeRowBefore.Add(new Vector2(1, 3));
		exchangeRowBefore.Add(new Vector2(3, 3));
		exchangeRowBefore.Add(new Vector2(4, 1));
		exchangeRowAfter = new List<Vector2>();
		exchangeRowAfter.Add(new Vector2(1, 2));
		exchangeRowAfter.Add(new Vector2(0, 0));
		exchangeRowAfter.Add(new Vector2(4, 0));
		exchangeRowAfter.Add(new Vector2(2, 3));
		exchangeRowAfter.Add(new Vector2(3, 0));
	}
	/// <summary>
	/// Creates one point per cell, row by row, and tags each with its row, column and click
	/// handler. With 3 per side, rows 0 to 4 get 3, 4, 5, 4 and 3 points.
	/// </summary>
	private Dictionary<int, List<MiniGame31_BubbleRotatePoint>> GeneratePoint()
	{
		Dictionary<int, List<MiniGame31_BubbleRotatePoint>> linePointInfoDict = new Dictionary<int, List<MiniGame31_BubbleRotatePoint>>();
		var pointNum = bubbleNumOnSide;
		for (int row = 0; row < rowNum; row++)
		{
			List<MiniGame31_BubbleRotatePoint> pointInfoList = new List<MiniGame31_BubbleRotatePoint>();
			for (int rowIndex = 0; rowIndex < pointNum; rowIndex++)
			{
				//生成点
				MiniGame31_BubbleRotatePoint pointInfo = Instantiate(pointPre, bubblesContent);
				pointInfo.row = row;
				pointInfo.column = rowIndex;
				pointInfo.action = OnBubblePointClick;
				pointInfo.gameObject.SetActive(true);
				pointInfoList.Add(pointInfo);
			}
			//添加一行的点
			linePointInfoDict.Add(row, pointInfoList);
			//行数达一半之前每行点数递增，之后递减
			if (row + 1 < bubbleNumOnSide)
			{
				pointNum++;
			}
			else if (row + 1 >= bubbleNumOnSide)
			{
				pointNum--;
			}
		}
		return linePointInfoDict;
	}
	/// <summary>
	/// Works out each row's leftmost position and height from middleCenterPoint. Points are then
	/// placed left to right at a pitch of bubble width plus cellSpacing, divided by 100 before
	/// being applied as world positions, and a bubble is created on each point.
	/// </summary>
	private void GeneratePosition(Dictionary<int, List<MiniGame31_BubbleRotatePoint>> pointDict)
	{
		Dictionary<int, Vector3> positDict = new Dictionary<int, Vector3>();
		float yPos = 0;
		float xOrigPos = 0;
		//生成纵向位置
		var pointNum = bubbleNumOnSide;
		for (int row = 0; row < rowNum; row++)
		{
			//计算生成点的第一个点位置
			xOrigPos = middleCenterPoint.position.x - (pointNum - 1) * (cellSpacing + bubblePre.rectTransform.sizeDelta.x) / 200f;

			if (row + 1 < bubbleNumOnSide)
			{
				// Rows above the middle sit (bubbleNumOnSide - row - 1) line spacings higher; with
				// 3 per side and spacing 8, row 0 is 2 × 16 / 100 = 0.32 above center.
				yPos = middleCenterPoint.position.y + ((bubbleNumOnSide - (row + 1)) * this.lineSpacing) / 100f;
				pointNum++;
			}
			else if (row + 1 == bubbleNumOnSide)
			{
				yPos = middleCenterPoint.position.y;
				pointNum--;
			}
			else if (row + 1 > bubbleNumOnSide)
			{
				yPos = middleCenterPoint.position.y - ((row + 1 - bubbleNumOnSide) * lineSpacing) / 100f;
				pointNum--;
			}
			positDict.Add(row, new Vector3(xOrigPos, yPos, middleCenterPoint.position.z));
		}
		//每行点的位置生成，并绑定信息，实例化气泡
		for (int i = 0; i < pointDict.Count; i++)
		{
			for (int j = 0; j < pointDict[i].Count; j++)
			{
				float xPos = positDict[i].x + (j * (bubblePre.rectTransform.sizeDelta.x + cellSpacing) / 100f);
				pointDict[i][j].transform.position = new Vector3(xPos, positDict[i].y, positDict[i].z);
				MiniGame31_BubbleRotateItem item = GenerateBubbles(bubblesContent, pointDict[i][j].transform.position, i, j);
				pointDict[i][j].bubbleRotateItem = item;
			}
		}
	}
	private MiniGame31_BubbleRotateItem GenerateBubbles(RectTransform parent, Vector3 position, int row, int rowIndex)
	{
		MiniGame31_BubbleRotateItem bubbleItem = Instantiate(bubblePre, parent);
		bubbleItem.transform.position = position;
		bubbleItem.OrigRow = row;
		bubbleItem.OrigColumn = rowIndex;
		bubbleItem.gameObject.SetActive(true);
		return bubbleItem;
	}
	/// <summary>
	/// Only interior points can be rotated around; points in the first or last row, or at either
	/// end of a row, lack a full ring of six neighbours and are ignored.
	/// </summary>
	private void OnBubblePointClick(MiniGame31_BubbleRotatePoint pointItem)
	{
		if (pointItem.row == 0 || pointItem.row == rowNum - 1)
		{
			return;
		}
		if (pointItem.column == 0 || pointItem.column == linePointInfoDict[pointItem.row].Count - 1)
		{
			return;
		}
		SoundHelper.PlaySound("item_click_hard");
		List<MiniGame31_BubbleRotatePoint> swapList = new List<MiniGame31_BubbleRotatePoint>();
		// Neighbour columns depend on where the row sits, because rows above and below differ in
		// length by one. E.g. with 3 per side, clicking row 1, column 1 collects (0,0), (0,1),
		// (1,2), (2,2), (2,1) and (1,0), clockwise from upper left.
		if (pointItem.row + 1 < bubbleNumOnSide)
		{
			//上左
			swapList.Add(linePointInfoDict[pointItem.row - 1][pointItem.column - 1]);
			//上右
			swapList.Add(linePointInfoDict[pointItem.row - 1][pointItem.column]);
			//右
			swapList.Add(linePointInfoDict[pointItem.row][pointItem.column + 1]);
			//下右
			swapList.Add(linePointInfoDict[pointItem.row + 1][pointItem.column + 1]);
			//下左
			swapList.Add(linePointInfoDict[pointItem.row + 1][pointItem.column]);
			//左
			swapList.Add(linePointInfoDict[pointItem.row][pointItem.column - 1]);
		}
		if (pointItem.row + 1 == bubbleNumOnSide)
		{
			//上左
			swapList.Add(linePointInfoDict[pointItem.row - 1][pointItem.column - 1]);
			//上右
			swapList.Add(linePointInfoDict[pointItem.row - 1][pointItem.column]);
			//右
			swapList.Add(linePointInfoDict[pointItem.row][pointItem.column + 1]);
			//下右
			swapList.Add(linePointInfoDict[pointItem.row + 1][pointItem.column]);
			//下左
			swapList.Add(linePointInfoDict[pointItem.row + 1][pointItem.column - 1]);
			//左
			swapList.Add(linePointInfoDict[pointItem.row][pointItem.column - 1]);

		}
		if (pointItem.row + 1 > bubbleNumOnSide)
		{
			//上左
			swapList.Add(linePointInfoDict[pointItem.row - 1][pointItem.column]);
			//上右
			swapList.Add(linePointInfoDict[pointItem.row - 1][pointItem.column + 1]);
			//右
			swapList.Add(linePointInfoDict[pointItem.row][pointItem.column + 1]);
			//下右
			swapList.Add(linePointInfoDict[pointItem.row + 1][pointItem.column]);
			//下左
			swapList.Add(linePointInfoDict[pointItem.row + 1][pointItem.column - 1]);
			//左
			swapList.Add(linePointInfoDict[pointItem.row][pointItem.column - 1]);
		}
		//swap
		MiniGame31_BubbleRotateItem cacheItem = swapList[0].bubbleRotateItem;
		// Walking backwards means slot i-1 still holds its old bubble when slot i copies it. The
		// last slot's bubble wraps into slot 0, so bubbles A to F become F, A, B, C, D, E. The
		// starting cacheItem is overwritten on the first pass.
		for (int i = swapList.Count - 1; i >= 0; i--)
		{
			if (i == swapList.Count - 1)
			{
				cacheItem = swapList[i].bubbleRotateItem;
			}
			if (i > 0)
			{
				swapList[i].bubbleRotateItem = swapList[i - 1].bubbleRotateItem;
			}
			if (i == 0)
			{
				swapList[i].bubbleRotateItem = cacheItem;
			}
			//动画运动到新所属点的位置
			swapList[i].bubbleRotateItem.DoMoveAnim(swapList[i].Pos);
		}
		// The win is checked after every rotation.
		CheckWin();
	}
	/// <summary>
	/// Returns at the first point whose bubble is out of place. If every point matches, it shows
	/// the ray mask, closes the puzzle and calls the stage win 0.25 s later.
	/// </summary>
	private void CheckWin()
	{
		foreach (var item in linePointInfoDict)
		{
			foreach (var point in item.Value)
			{
				if (!point.IsBubbleInRightSide())
				{
					return;
				}
			}
		}
		this.rayMask.gameObject.SetActive(true);
		this.Close();
		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(0.25f);
		sequence.AppendCallback(StageBase.Instance.Win);
	}

	/// <summary>
	/// Points on each hexagon edge; rowNum, the whole layout and the fixed start coordinates all
	/// depend on it.
	/// </summary>
	public int bubbleNumOnSide = 3;
	/// <summary>
	/// Gap between neighbouring bubbles in UI units; rows are spaced twice this far apart
	/// vertically.
	/// </summary>
	public float cellSpacing = 8;
	[SerializeField]
	private MiniGame31_BubbleRotateItem bubblePre;
	[SerializeField]
	private MiniGame31_BubbleRotatePoint pointPre;
	[SerializeField]
	private RectTransform middleCenterPoint;
	[SerializeField]
	private RectTransform bubblesContent;
	[SerializeField]
	private CanvasGroup bubblesContentGroup;
	[SerializeField]
	private GameObject rayMask;
	[SerializeField]
	private FluorescenceTrigger trigger;
	[SerializeField]
	private Sprite blueBubble;
	/// <summary>
	/// Item位置的初始状态，Before为反光前的状态，After为反光后的状态
	/// </summary>
	private List<Vector2> exchangeRowBefore;
	private List<Vector2> exchangeRowAfter;
	private List<MiniGame31_BubbleRotatePoint> hidePoints;
	private List<MiniGame31_BubbleRotatePoint> changePoint;
	/// <summary>
	/// 气泡位置信息
	/// </summary>
	private Dictionary<int, List<MiniGame31_BubbleRotatePoint>> linePointInfoDict;
	/// <summary>
	/// Set once the grid is built, so the opening callback builds it only once.
	/// </summary>
	private bool isInited;
	private Sequence startSeq;
}
