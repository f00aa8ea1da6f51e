/*
 * A single punch cell: a click shows its hole and reports to its row unless the row already has a
 * hole; Reset hides the hole.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level75PaperToHole: MonoBehaviour,IPointerClickHandler
{
	[SerializeField] private Level75PaperLine line;
	[SerializeField] private Image hole;
	
	public void OnPointerClick(PointerEventData eventData)
	{
		if (line.haveHole)
		{
			return;
		}
		hole.gameObject.SetActive(true);
		line.MakeHole(this);
	}

	public void Reset()
	{
		hole.gameObject.SetActive(false);
	}
}
