/*
 * When the element action plays, the rotating password input is allowed to succeed and each listed
 * item is shown.
 */
using UnityEngine;

public class ElementAction_052 : ElementAction
{
	[SerializeField]
	private RotatePasswordInput passwordInput;
	[SerializeField]
	private GameObject[] showItems;

	public override void PlayElementAction()
	{
		this.passwordInput.SetCanSuccess(true);
		foreach (GameObject showItem in this.showItems)
		{
			showItem.gameObject.SetActive(true);
		}
	}
}
