/*
 * Runs a one-stroke drawing puzzle in which each tap from the selected Point onto a neighbour
 * draws the Line joining them. Start and the reset button bind each line to the points at its
 * ends, then rebuild every point's neighbour list. A move removes that edge from both points.
 * Drawing every line wins, and a dead end or retracing a drawn line restarts the puzzle.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class DrawController : MonoBehaviour
{
	public static DrawController Instance;

	public GameObject MaskGameObject;

	public Sprite pointSprite;

	public Sprite activePointSprite;

	public Sprite lineSprite;

	public Sprite activeLineSprite;

	public Sprite errorLineSprite;

	public Button restBtn;

	[SerializeField]
	private CanvasGroup myGroup;

	public List<Point> allPoints;

	public List<Line> allLines;

	private int drawLineCount;

	private Point currentPoint;

	private bool isWin;

	private RectTransform rectTransform;

	private Sequence showSequence;

	private bool isPlaying;

	/// <summary>
	/// Splits a diagonal's half length into x and y offsets, so a half length of 100 gives about
	/// 70.7 on each axis.
	/// </summary>
	private float cos45 = Mathf.Cos((float)Math.PI / 4f);

	private void Awake()
	{
		Instance = this;
		rectTransform = base.transform as RectTransform;
		showSequence = DOTween.Sequence();
		// During forward play the first callback sets isPlaying and the last clears it. isWin is
		// read at the start of the sequence, which is where a backwards play after a win ends.
		// SetAutoKill(false) keeps the sequence for reuse in both directions.
		showSequence.AppendCallback(delegate
		{
			isPlaying = !isPlaying;
			if (isWin)
			{
				StageBase.Instance.Win();
			}
		}).Insert(0f, base.transform.DOLocalMoveY(0f, 0.5f)).Insert(0f, base.transform.DOScale(Vector3.one, 0.5f)).Insert(0f, myGroup.DOFade(1f, 0.5f))
			.AppendCallback(delegate
			{
				isPlaying = !isPlaying;
			})
			.SetAutoKill(false)
			.Pause();
		restBtn.onClick.AddListener(OnResetClick);
	}

	private void Start()
	{
		// Endpoints must be bound before ResetPointLine runs, because it reads every line's
		// leftPoint and rightPoint.
		SetAllLinesTwoPoint();
		ResetPointLine();
	}

	private void OnResetClick()
	{
		SetAllLinesTwoPoint();
		ResetPointLine();
	}

	public void PointOnClick(Point point)
	{
		SoundHelper.PlaySound("item_click_hard");
		// The first tap only selects. A later tap on a point that isn't a neighbour does nothing.
		if (currentPoint == null)
		{
			currentPoint = point;
			currentPoint.ChoosePoint();
			return;
		}
		for (int i = 0; i < currentPoint.nearPoints.Count; i++)
		{
			if (currentPoint.nearPoints[i] == point)
			{
				// GetMiddleLine draws the line as a side effect. It returns null when no line
				// joins the pair, or when the line was already drawn and the board has been reset.
				if (GetMiddleLine(currentPoint, point) == null)
				{
					break;
				}
				currentPoint.nearPoints.Remove(point);
				point.nearPoints.Remove(currentPoint);
				currentPoint.UnChoosePoint();
				currentPoint = point;
				currentPoint.ChoosePoint();
				drawLineCount++;
				if (drawLineCount == allLines.Count)
				{
					Debug.Log("draw line game win");
					SoundHelper.PlaySound("small_game_success");
					isWin = true;
					CLoseGame();
				}
				else if (currentPoint.nearPoints.Count == 0)
				{
					ResetPointLine();
				}
				break;
			}
		}
	}

	private Line GetMiddleLine(Point point1, Point point2)
	{
		foreach (Line line in allLines)
		{
			int endCount = 0;
			if (line.leftPoint == point1 || line.leftPoint == point2)
			{
				endCount++;
			}
			if (line.rightPoint == point1 || line.rightPoint == point2)
			{
				endCount++;
			}
			if (endCount == 2)
			{
				if (line.isDraw)
				{
					ResetPointLine();
					return null;
				}
				line.DrawLine();
				return line;
			}
		}
		return null;
	}

	private void SetAllLinesTwoPoint()
	{
		foreach (Line line in allLines)
		{
			Vector2 a = Vector2.zero;
			Vector2 b = Vector2.zero;
			// Truncating the angle to int lets a diagonal near 45 or 315 degrees land on 44, 46,
			// 314 or 316. The line's ends lie halfLineLength either side of its centre.
			switch ((int)line.rectTransform.eulerAngles.z)
			{
			case 0:
				b = (a = line.rectTransform.anchoredPosition);
				a.y -= line.halfLineLength;
				b.y += line.halfLineLength;
				break;
			case 314:
			case 315:
			case 316:
				b = (a = line.rectTransform.anchoredPosition);
				a.x -= line.halfLineLength * cos45;
				a.y -= line.halfLineLength * cos45;
				b.x += line.halfLineLength * cos45;
				b.y += line.halfLineLength * cos45;
				break;
			case 44:
			case 45:
			case 46:
				b = (a = line.rectTransform.anchoredPosition);
				a.x -= line.halfLineLength * cos45;
				a.y += line.halfLineLength * cos45;
				b.x += line.halfLineLength * cos45;
				b.y -= line.halfLineLength * cos45;
				break;
			case 90:
				b = (a = line.rectTransform.anchoredPosition);
				a.x -= line.halfLineLength;
				b.x += line.halfLineLength;
				break;
			default:
				Debug.Log("reset lines error " + line + " " + (int)line.rectTransform.eulerAngles.z);
				break;
			}
			int endCount = 0;
			foreach (Point point in allPoints)
			{
				// A point within 60 units of an end is bound to it, checking end a first. The
				// search stops once both ends are bound.
				if (Vector2.Distance(a, point.rectTransform.anchoredPosition) < 60f)
				{
					line.leftPoint = point;
					endCount++;
					if (endCount != 2)
					{
						continue;
					}
					break;
				}
				if (Vector2.Distance(b, point.rectTransform.anchoredPosition) < 60f)
				{
					line.rightPoint = point;
					endCount++;
					if (endCount == 2)
					{
						break;
					}
				}
			}
			if (endCount != 2)
			{
				Debug.Log(line + " set point error");
			}
		}
	}

	private void ResetPointLine()
	{
		drawLineCount = 0;
		currentPoint = null;
		foreach (Point point in allPoints)
		{
			point.nearPoints.Clear();
			point.UnChoosePoint();
		}
		// A drawn line flashes, and it only turns undrawn when its tween completes.
		foreach (Line line in allLines)
		{
			line.ShowErrorLine();
			line.leftPoint.AddNearPoint(line.rightPoint);
			line.rightPoint.AddNearPoint(line.leftPoint);
		}
		Debug.Log("reset point line");
	}

	public void OpenGame()
	{
		if (!isPlaying)
		{
			SoundHelper.PlaySound("small_game_show");
			MaskGameObject.SetActive(true);
			showSequence.PlayForward();
		}
	}

	public void CLoseGame()
	{
		if (!isPlaying)
		{
			SoundHelper.PlaySound("small_game_hide");
			MaskGameObject.SetActive(false);
			showSequence.PlayBackwards();
		}
	}

	private void OnDestroy()
	{
		restBtn.onClick.RemoveAllListeners();
	}
}
