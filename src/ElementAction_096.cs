/*
 * When the element action plays, the show object is switched on, the close object switched off,
 * and the enter button made clickable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_096 : ElementAction
{
    [SerializeField] private GameObject showItem;
    [SerializeField] private GameObject closeItem;
    [SerializeField] private Button enterButton;

    public override void PlayElementAction()
    {
        showItem.gameObject.SetActive(true);
        closeItem.gameObject.SetActive(false);
        enterButton.interactable = true;
    }
}
