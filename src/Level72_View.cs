/*
 * Counts solved pictures; from the third AddHigh call on, each call calls Win.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level72_View : MonoBehaviour
{
	private int solvedCount;

	public void AddHigh()
	{
		solvedCount++;
		if (solvedCount >= 3)
		{
			StageBase.Instance.Win();
		}
	}



}
