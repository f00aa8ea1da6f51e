/*
 * Each click spawns a copy of the paper Element next to the pile and starts collecting it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Escape.Core;

public class Level75PileOfPaper : MonoBehaviour,IPointerClickHandler
{
	[SerializeField] private Element pileOfPaperPre;
	private int count;

	public void OnPointerClick(PointerEventData eventData)
	{
		count++;
		// count rises even on refused clicks; the fifth and later clicks only show the toast, so
		// at most four papers are made.
		if (count > 4)
		{
			DialogManager.ShowDialog(DialogType.Toast, new ToastContext("The prop bars are full."), DialogShowOption.STACK);
			return;
		}
		var paper = Instantiate(pileOfPaperPre, transform.parent);
		paper.gameObject.SetActive(true);
		paper.transform.position = transform.position;
		paper.InitiativeCollectItem();
	}
}
