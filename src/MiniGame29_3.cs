using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Untangle puzzle: drag the points (each within maxArea of its centre) until no two lines
/// cross; lines that only share an end point do not count as crossing.
/// </summary>
public class MiniGame29_3 : MiniGame
{
	public struct L
	{
		public Vector2 A;
		public Vector2 B;
	}

	public float maxArea;
	[SerializeField]
	private List<MiniGame29_point> points;
	[SerializeField]
	private List<MiniGame29_line> lines;

	/// <summary>
	/// Once the panel is fully open, each point learns the screen position of its anchored origin.
	/// </summary>
	protected override void AfterOpen()
	{
		base.AfterOpen();
		foreach (var point in points)
		{
			point.Init(CheckWin, point.rect.position - (Vector3)point.rect.anchoredPosition);
		}
	}

	private void CheckWin()
	{
		for (int i = 0; i < lines.Count; i++)
		{
			for (int j = i + 1; j < lines.Count; j++)
			{
				if (Cross(lines[i].GetL(), lines[j].GetL()))
				{
					return;
				}
			}
		}
		Win();
	}

	private bool Cross(L l1, L l2)
	{
		float d1 = Side(l1, l2.A);
		float d2 = Side(l1, l2.B);
		float d3 = Side(l2, l1.A);
		float d4 = Side(l2, l1.B);
		return d1 * d2 < 0 && d3 * d4 < 0;
	}

	private float Side(L l, Vector2 p)
	{
		return (l.B.x - l.A.x) * (p.y - l.A.y) - (l.B.y - l.A.y) * (p.x - l.A.x);
	}
}
