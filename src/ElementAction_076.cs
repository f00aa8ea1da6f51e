/*
 * Taking the mask shows it, sets the flag that DrawerParents reads, and wins at once if the
 * drawers are already right, so whichever of the two happens last triggers the win.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_076 : ElementAction
{
	[SerializeField] private Image mask;
	[SerializeField] private DrawerParents drawerParents;

	private bool isTakeMask;

	public override void PlayElementAction()
	{
		mask.gameObject.SetActive(true);
		isTakeMask = true;
		if (drawerParents.CheckAnswer())
		{
			StageBase.Instance.Win();
		}
	}

	public bool GetTakeMask()
	{
		return isTakeMask;
	}
}
