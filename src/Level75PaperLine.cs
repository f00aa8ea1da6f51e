/*
 * One row of punch cells: the first cell clicked reports its position in grids to the mini game
 * and locks the row until Reset hides its holes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level75PaperLine: MonoBehaviour
{
	[SerializeField] private MiniGame75_1 mini;
	[SerializeField] private List<Level75PaperToHole> grids; 
	
	private int hole = 5;
	public bool haveHole;
	public void MakeHole(Level75PaperToHole item)
	{
		hole = grids.IndexOf(item);
		mini.OnLineChoose(hole);
		haveHole = true;
	}

	public void Reset()
	{
		haveHole = false;
		hole = 5;
		foreach (var item in grids)
		{
			item.Reset();
		}
	}
}
