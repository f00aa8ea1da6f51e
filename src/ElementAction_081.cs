/*
 * Lets a button pulse a vapor image in and out. When the action plays, it reveals the linked
 * element and simulates a click on it.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_081 : ElementAction
{
    [SerializeField] Element element;
    [SerializeField] Button myButton;
    [SerializeField] Image vapor;

    void Start()
    {
        myButton.onClick.AddListener(OnMyButtonClick);
    }

    void OnDestroy()
    {
        myButton.onClick.RemoveAllListeners();
    }

    void OnMyButtonClick()
    {
        // Each click fades the vapor in over 0.4 s and chains a 0.4 s fade-out once that finishes.
        vapor.DOFade(1f, 0.4f).OnComplete(() =>
        {
            vapor.DOFade(0f, 0.4f);
        });
    }

    public override void PlayElementAction()
    {
        element.gameObject.SetActive(true);
        element.OnPointerClick(null);
    }
}
